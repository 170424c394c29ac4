// The licence checks of 006 and 008 through the programs' own licensing classes. Tests.csproj references both exes by
// alias (SolsaTiaExe, PeakShavingExe): both hold the joined SolsaTia.Licensing types, so each is reached through its alias. No WPF is
// touched: License.GetLicense() itself shows MessageBoxes on some paths, so the tests go through the managers it tries, in its order (Temporary, Nalpeiron, RLM).
extern alias SolsaTiaExe;
extern alias PeakShavingExe;
using System;
using Xunit;
using S = SolsaTiaExe::SolsaTia.Licensing;
using P = PeakShavingExe::SolsaTia.Licensing;

public class LicenseCheckTests
{
    private static void SetSetting(Type anyTypeOfExe, string settingsClass, string name, string value)
    {
        var settings = anyTypeOfExe.Assembly.GetType(settingsClass);
        var instance = settings.GetProperty("Default").GetValue(null);
        ((System.Configuration.ApplicationSettingsBase)instance)[name] = value;
    }

    // Nalpeiron is internal to each exe; it is made as GetLicense makes it (new Nalpeiron(true)).
    private static object NewNalpeiron(Type anyTypeOfExe)
    {
        var type = anyTypeOfExe.Assembly.GetType("SolsaTia.Licensing.Nalpeiron", true);
        return Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { true }, null);
    }

    [Fact]
    public void SolsaTia_without_a_licence_every_manager_refuses()
    {
        SetSetting(typeof(S.Temporary), "SolsaTia.Properties.Settings", "TemporaryKey", "");
        SetSetting(typeof(S.Temporary), "SolsaTia.Properties.Settings", "Nalperion", "");
        var noKey = Assert.Throws<S.LicenseException>(() => new S.Temporary());
        Assert.Equal("No temporary key found.", noKey.Message);
        Assert.False(((S.ILicenseManager)NewNalpeiron(typeof(S.Temporary))).Valid);
        var rlm = new S.RLM(true);
        rlm.Retry();
        Assert.False(rlm.Valid);
        Assert.NotEmpty(rlm.CheckoutErrors);
        Assert.Throws<S.LicenseException>(() => rlm.Checkout("biomass", "3.0"));
    }

    [Fact]
    public void SolsaTia_refuses_a_malformed_training_key()
    {
        SetSetting(typeof(S.Temporary), "SolsaTia.Properties.Settings", "TemporaryKey", "not-a-training-key");
        try
        {
            // Validate() is the code's own well-formedness check; Retry then refuses ("Temporary key not valid.")
            // or throws while reading the key (GetLicense reports "Temporary failed: ...").
            Assert.False(S.Temporary.Validate("not-a-training-key"));
            try
            {
                var t = new S.Temporary();
                Assert.False(t.Valid);
                Assert.Contains("Temporary key not valid.", t.CheckoutErrors);
            }
            catch (Exception e) when (!(e is Xunit.Sdk.XunitException))
            {
            }
        }
        finally
        {
            SetSetting(typeof(S.Temporary), "SolsaTia.Properties.Settings", "TemporaryKey", "");
        }
    }

    [Fact]
    public void PeakShaving_without_a_licence_the_grid_modules_are_refused()
    {
        var rlm = new P.RLM(true);
        rlm.Retry();
        Assert.False(rlm.Valid);
        foreach (var module in new[] { "peak_shaving", "wind", "pv_system" })
            Assert.Throws<P.LicenseException>(() => rlm.Checkout(module, "1"));
        Assert.False(((P.ILicenseManager)NewNalpeiron(typeof(P.RLM))).Valid);
    }
}
