/*
 * Simulation time step, monthly or yearly; SimulationTimeStep is zero and the default.
 */
namespace RalbeTro.Controls.Results
{
	public enum StepSizes
	{
		SimulationTimeStep,
		Monthly,
		Yearly
	}
}
