/*
 * Column kinds: generic cells such as Text, Color and CheckBox, one per component type, and
 * results.
 */
namespace RalbeTro.Utils
{
	public enum ColumnKind
	{
		Text,
		Warning,
		Color,
		Controller,
		Pv,
		WindTurbine,
		Generator,
		Battery,
		Storage,
		Flywheel,
		Converter,
		Grid,
		Hydro,
		Hydrokinetic,
		Boiler,
		ThermalLoadController,
		Electrolyzer,
		Reformer,
		HydrogenTank,
		Custom,
		Utility,
		Results,
		ResultsPro,
		CheckBox
	}
}
