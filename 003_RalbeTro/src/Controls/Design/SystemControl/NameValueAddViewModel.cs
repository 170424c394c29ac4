/*
 * Backs the dialog that adds one parameter. It collects a name, a description and a type label,
 * and GetParameter turns them into the matching Parameter subtype. The type starts as the first
 * choice, "Number". A type label that matches no case gives null instead of a parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BelviNia.Extensions;
using BelviNia.Model.Components;
using JalleTro;

namespace RalbeTro.Controls.Design.SystemControl
{
	public class NameValueAddViewModel : DesignViewModel
	{
		public NameValueAddViewModel()
		{
			// TypeChoices builds a new list on every read, so this reads a fresh copy.
			Type = TypeChoices[0];
		}

		public string Name { get; set; }
		public string Description { get; set; }
		public string Type { get; set; }
        public Parameter GetParameter()
		{
            switch (Type)
			{
                case "Number":
                    // A number created here starts out effectively unbounded, with the full
                    // decimal range as its limits.
                    return new NumericalValue()
                    {
                        Name = Name,
                        Description = Description,
                        Maximum = decimal.MaxValue,
                        Minimum = decimal.MinValue
                    };
                case "String":
                    return new StringValue()
                    {
                        Name = Name,
                        Description = Description
                    };
                case "Checkbox":
                    return new BooleanValue()
                    {
                        Name = Name,
                        Description = Description
                    };
            }
            // Reached only when Type is none of the three labels, including null.
            return null;
		}

        public List<string> TypeChoices
        {
            get { return new List<string>() { "Number", "String", "Checkbox" }; }
        }
	}
}
