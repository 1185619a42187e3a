/*
 * Serializable pairing of a content panel with the devices showing it.
 */
using System;
using UnityEngine;

[Serializable]
public class CCAdditionalInfoPanel {

    public CCInfoTabEnum showIn;
    public UIPanel content;

}
