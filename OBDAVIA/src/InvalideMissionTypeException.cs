/*
 * A custom exception with three constructors, each passing its arguments straight to Exception.
 */
using System;

public class InvalideMissionTypeException : Exception
{
	public InvalideMissionTypeException()
	{
	}
	
	public InvalideMissionTypeException(string message) : base(message)
	{
	}

	public InvalideMissionTypeException(string message, Exception inner) : base(message, inner)
	{
	}
}
