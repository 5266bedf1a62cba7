/*
 * Declares a marker attribute that carries no data and may be placed only on fields.
 */
using System;


namespace CommonCode
{
	[AttributeUsage(AttributeTargets.Field)]
	public class NoLabel : Attribute
	{
		public NoLabel() : base() { }
	}
}
