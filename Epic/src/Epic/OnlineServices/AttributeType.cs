/*
 * Enumerates four value kinds, Boolean, Int64, Double and String, numbered 0 to 3.
 */
using System;

namespace Epic.OnlineServices
{
	public enum AttributeType
	{
		Boolean,
		Int64,
		Double,
		String
	}
}
