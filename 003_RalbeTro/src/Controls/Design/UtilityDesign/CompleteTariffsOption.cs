/*
 * Two choices for complete tariffs: separate entities or the same entity.
 */
namespace RalbeTro.Controls.Design.UtilityDesign
{
	public enum CompleteTariffsOption
	{
		SeparateEntities,
		SameEntity
	}
}
