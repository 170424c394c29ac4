using System;

namespace RalbeTro.Properties
{
	/// <summary>
	/// Specify what is targeted when marked
	/// with <see cref="JetBrains.Annotations.MeansImplicitUseAttribute"/> or <see cref="JetBrains.Annotations.UsedImplicitlyAttribute"/>.
	/// </summary>
	[Flags]
	public enum ImplicitUseTargetFlags
	{
		/// <summary>The attribute is targeted at the containing entity.  i.e. itself.</summary>
		Default = 1,

		/// <summary>The attribute is targeted at members of the containing entity.</summary>
		Members = 2,
		/// <summary>The attribute is targeted at the entity and its members.</summary>
		WithMembers = Itself + Members,

		/// <summary>The attribute is targeted at the entity.  A convenience constant.</summary>
		Itself = 1
	}
}
