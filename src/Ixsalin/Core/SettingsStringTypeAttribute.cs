/*
 * Attribute carrying one SettingsStringType value, which is read back through Value.
 */
using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// Can be placed on classes, interfaces, properties and structs, once per target, and by
	/// default it is inherited.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | 
	                AttributeTargets.Property | AttributeTargets.Struct)]
	[System.Reflection.ObfuscationAttribute(Exclude = true, Feature = "renaming")]
	public class SettingsStringTypeAttribute : Attribute
	{
		public SettingsStringType Value { get; private set; }
		public SettingsStringTypeAttribute(SettingsStringType value)
		{
			Value = value;
		}
	}
}
