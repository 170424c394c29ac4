// Names that this part's files use for model types that the model part (BelviNia) holds under
// their newer names: the model root Homer was renamed Brinotia, its static base StaticHomerBase
// became StaticBrinotiaBase, and the project file writer BrinotiaZip is HomerZip.
global using Brinotia = BelviNia.Model.Homer;
global using StaticHomerBase = BelviNia.Model.StaticBrinotiaBase;
global using BrinotiaZip = BelviNia.Serialization.HomerZip;
