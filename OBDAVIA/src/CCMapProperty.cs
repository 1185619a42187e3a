/*
 * Attribute carrying one flag, warningIfNotFound, which defaults to true.
 */
using System;

public class CCMapProperty : Attribute 
{
	public CCMapProperty (bool warningIfNotFound= true) 
	{
		this.warningIfNotFound = warningIfNotFound;
	}
	public bool warningIfNotFound { get; set; }
}
