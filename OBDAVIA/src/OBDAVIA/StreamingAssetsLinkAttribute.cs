/*
 * Marks a serialized field so that an inspector drawer can read the link type and label it was
 * given; both are fixed at construction because their setters are private.
 */
using System;
using UnityEngine;


namespace OBDAVIA
{

/// <summary>
/// This PropertyAttribute is used to show the right inspector GUI for StreamingAssetsLink classes.
/// </summary>
public class StreamingAssetsLinkAttribute : PropertyAttribute
{
  #region Constructors

  /// <summary>
  /// This is the constructor for StreamingAssetsLinkAttribute. It should
  /// never be called directly.
  /// </summary>
  public StreamingAssetsLinkAttribute(Type a_type, string a_label)
  {
    LinkType = a_type;
    Label    = a_label;
  }

  #endregion


  #region Properties

  /// <summary>
  /// A Property that defines the type of the StreamingAssetsLink.
  /// </summary>
  /// <value>The type of the StreamingAssetsLink.</value>
  public Type LinkType
  {
    get; private set;
  }

  /// <summary>
  /// Caption passed as the second attribute argument, stored unchanged.
  /// </summary>
  public string Label
  {
    get; private set;
  }

  #endregion
}
} // namespace OBDAVIA
