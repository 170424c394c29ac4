/*
 * Declares a hydrogen load view model whose two constructors only forward to H2LoadViewModel.
 */
using BelviNia.Model.LoadFancy;
using JalleTro;

namespace RalbeTro.Controls.Design.Load
{
	class HydrogenViewModel : H2LoadViewModel
	{
		public HydrogenViewModel()
		{}

		public HydrogenViewModel(Hydrogen load ) : base(load)
		{
		}
	}
}
