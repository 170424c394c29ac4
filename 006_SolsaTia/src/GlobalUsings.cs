// The half-done rename: the code of this program (and of 008_PeakShaving, which compiles some of these files too)
// still names the model's static base StaticHomerBase; in 005 it is BelviNia.Model.StaticBrinotiaBase.
global using StaticHomerBase = BelviNia.Model.StaticBrinotiaBase;
