/*
 * Same members and order as Results.StepSizes, so numeric casts between them line up.
 */
namespace RalbeTro.Controls.Results.Graphics
{
	public enum StepSizes
	{
		SimulationTimeStep,
		Monthly,
		Yearly
	}
}
