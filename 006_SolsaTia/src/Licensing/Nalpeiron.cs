/*
 * Implements ILicenseManager on top of a native licensing library called through P/Invoke. Retry
 * finds a license code, opens the library once per process through the nested Shafer wrapper,
 * acquires the license, and reads its type and status. On a non-negative status it sets
 * BaseLicense, reports application start and user logon, records expiry and computer ID, and
 * starts a shared one-minute timer that reacquires the license whenever its status turns negative.
 * Shafer encodes strings as UTF-8 byte arrays, calls the imports, copies returned ANSI strings,
 * frees the native buffers, and subtracts SecurityOffset from most status codes. The Shafer
 * instance, the init flag and the timer are static, so every Nalpeiron instance shares one library
 * session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;
using SolsaTia.Properties;
using SolsaTia.Licensing;
using BelviNia.Model;

namespace SolsaTia.Licensing
{
    /// <summary>
    /// Splits state in two: per instance (_userTxn, _registrationData, _licenseType, BaseLicense,
    /// Expiration, HostId, CheckoutErrors) and static (_nalp, _libraryInitialized, _timer), which
    /// every instance in the process shares.
    /// </summary>
    class Nalpeiron : ILicenseManager
    {

        /// <summary>
        /// The one Shafer object all calls go through. Init sets its SecurityOffset and
        /// ApplicationStart sets its ApplicationTxnID, and later calls read both, so a second
        /// Shafer instance would not see either value.
        /// </summary>
        private static readonly Shafer _nalp = new Shafer();
        /// <summary>
        /// Filled by LogUserOn at the end of a successful Retry and handed back to LogUserOff in
        /// Close; it stays 0 when Retry stopped earlier.
        /// </summary>
        private uint _userTxn;
        /// <summary>
        /// Set once Init succeeds or returns -1074. Because it is static, a Retry on any later
        /// instance skips Init; after a failed Init it stays false and the next Retry tries again.
        /// </summary>
        private static bool _libraryInitialized;
        /// <summary>
        /// Created by the first Retry that reaches the end. Its Tick handler captures that call's
        /// licenseCode, so later instances reuse the first code.
        /// </summary>
        private static Timer _timer;
        /// <summary>
        /// Built by Retry before Init and sent with the first GetLicense call and with every
        /// reacquire from the timer.
        /// </summary>
        private string _registrationData;
        /// <summary>
        /// Read by IsConcurrent and IsPermanent. Until Retry reaches GetLicenseInfo it holds the
        /// enum default LTYPE_UNKNOWN, so NodeLocked reports true and Permanent false.
        /// </summary>
        private Shafer.LicenseType _licenseType;
        private const int _customerId = 0;             // your unique customer ID number
        private const int _productId = 0;              // your unique product ID number
        /// <summary>
        /// Init computes a security offset from these three only when all are nonzero. Otherwise
        /// SecurityOffset keeps its default and the wrappers subtract nothing.
        /// </summary>
        private const uint _securityX = 0;             // numbers for validation of library
        private const uint _securityY = 0;             // (provided automatically in the product build) 
        private const uint _securityZ = 0;


        /// <summary>
        /// Retry only appends to this list, once for each failed or non-authorized step, so
        /// repeated Retry calls pile up messages. Callers read it to learn why Valid is false.
        /// </summary>
        public List<string> CheckoutErrors { get; } = new List<string>();


        /// <summary>
        /// Any exception from Retry, such as a failure to load the native DLL, reaches the caller
        /// of this constructor.
        /// </summary>
        public Nalpeiron()
        {
            Retry();
        }


        /// <summary>
        /// With noException true, any exception from Retry is swallowed and the object is left
        /// unlicensed (Valid false). With false, `throw;` rethrows it with its original stack.
        /// </summary>
        public Nalpeiron(bool noException)
        {
            try
            {
                Retry();
            }
            catch (Exception)
            {
                if (noException) return;
                throw;
            }
        }


        /// <summary>
        /// Each failing step records a message in CheckoutErrors and returns without throwing. Only
        /// the full path sets BaseLicense, so callers can call Retry again after a failure, and
        /// once it succeeds further calls return at the first check.
        /// </summary>
        public void Retry()
        {
            // if license already exists, don't check again
            if (BaseLicense != 0) return;

            // A null or whitespace code ends Retry silently: nothing is added to CheckoutErrors
            // and the library is not opened.
            var licenseCode = GetLicense();
            if (string.IsNullOrWhiteSpace(licenseCode)) return;

            _registrationData = "<clientinfo><email>" + Settings.Default.Email + "</email></clientinfo>";

            // Guarded by the static flag, so only the first Retry that gets past this point in the
            // process opens the library.
            if (!_libraryInitialized)
            {
                // Init sets badImage when NalpLibOpen throws BadImageFormatException, which the
                // runtime raises when the DLL image cannot be loaded into this process (for
                // example, a mismatched bitness).
                bool badImage = false;
                var result = _nalp.Init(_customerId, _productId, _securityX, _securityY, _securityZ, ref badImage);
                if (badImage)
                {
                    CheckoutErrors.Add("Nalpeiron: bad DLL image.");
                    return;
                }
                // Every nonzero Init result is recorded, but only -1074 carries on and marks the
                // library initialized; any other code stops here and leaves the flag false.
                if (result != 0)
                {
                    CheckoutErrors.Add(GetErrorMessage(result, "i"));
                    if (result != -1074) return;
                }
                _libraryInitialized = true;
            }

            // The result here is the native status minus SecurityOffset, and any nonzero value
            // counts as failure. The variable reason is reused two steps later to receive the
            // license status.
            var reason = _nalp.GetLicense(licenseCode, _registrationData);
            if (reason != 0)
            {
                CheckoutErrors.Add(GetErrorMessage(reason, "gl"));
                return;
            }

            uint actType = 0;
            uint licType = 0;
            // Fills the license type and activation type through ref. Only licType is kept; its
            // value is cast into _licenseType.
            var value = _nalp.GetLicenseInfo(ref licType, ref actType);
            if (value != 0)
            {
                CheckoutErrors.Add(GetErrorMessage(value, "gls"));
                return;
            }

            // A number with no matching LicenseType member is kept as its raw numeric value.
            // IsConcurrent and IsPermanent then return false for it.
            _licenseType = (Shafer.LicenseType)licType;

            // get the license status to see what is authorized
            value = _nalp.GetLicenseStatus(ref reason);
            if (value != 0)
            {
                CheckoutErrors.Add(GetErrorMessage(value, "gls"));
                return;
            }

            var status = (Shafer.LicenseStatus)reason;
            // Only PROD_AUTHORIZED passes without a message. For example, PROD_INTRIAL (2) adds
            // "Nalpeiron: InTrial" to CheckoutErrors yet still continues, while -116 adds
            // "Nalpeiron: Subscription Expired" and stops at the next check.
            if (status != Shafer.LicenseStatus.PROD_AUTHORIZED)
            {
                CheckoutErrors.Add("Nalpeiron: " + Shafer.ToStringEnums(status));
                Trace.WriteLine("Nalpeiron: " + Shafer.ToStringEnums(status));
            }
            // Only negative statuses stop Retry. Zero (PROD_UNDETERMINED) and all positive states
            // go on to license the product.
            if (status < 0) return;

            // Set to Pro whatever the license type. This makes Valid true and makes later Retry
            // calls return at the top.
            BaseLicense = ModuleManager.BaseLicenses.Pro;

            // Sends the start record with Edition set to the BaseLicense name, Build "0", and the
            // numeric license status as text (for example, "1" when authorized). The returned
            // status is not checked.
            _nalp.ApplicationStart(StaticHomerBase.Email, // generally this is by user not computer
                "en-us",
                StaticHomerBase.Version,
                BaseLicense.ToString(),
                "0",
                reason.ToString());
            // LogUserOn stores the transaction ID in _userTxn; Close passes it back to LogUserOff.
            _nalp.LogUserOn(StaticHomerBase.Email, ref _userTxn);
            string dateString = "";
            // The wrapper overwrites dateString with the copied native string.
            // Marshal.PtrToStringAnsi returns null for a zero pointer, and that null case is taken
            // to mean no subscription expiry.
            _nalp.GetSubscriptionExpiryDate(ref dateString);
            if (dateString == null)
            {
                // With no expiry date, Expiration becomes DateTime.MaxValue, which is also what
                // Products then shows.
                Expiration = DateTime.MaxValue;
            }
            else
            {
                // The pattern expects an abbreviated day name, an abbreviated month name, a
                // two-digit day, 24-hour time and a four-digit year. A null provider means the
                // current culture's names are used. On failure Expiration is left as it was, which
                // after a first Retry is default(DateTime), and the failure is only traced.
                if (DateTime.TryParseExact(dateString, "ddd MMM dd HH:mm:ss yyyy", null, System.Globalization.DateTimeStyles.None, out var x))
                {
                    Expiration = x;
                }
                else
                {
                    Trace.WriteLine("Nalpeiron: couldn't parse " + dateString + " into DataTime");
                }
            }
            // dateString is reused as the out variable. HostId receives the computer ID string, or
            // null if the native pointer was zero.
            _nalp.NSLGetComputerID(out dateString);
            HostId = dateString;

            // Created once per process. A System.Windows.Forms.Timer raises Tick through the
            // message loop of the thread that created it, so the check runs only while that loop
            // is pumping.
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.Tick += delegate
                {
                    try
                    {
                        // Polls the license state once a minute. When it is negative, the license
                        // is requested again with the captured code and the registration data. The
                        // reacquire result is not inspected.
                        int licenseStatus = 0;
                        // reacquire the license at regular intervals
                        _nalp.GetLicenseStatus(ref licenseStatus);
                        if (licenseStatus < 0)
                        {
                            _nalp.GetLicense(licenseCode, _registrationData);
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(string.Format("Nalpeiron: exception in ticker: {0}", e));
                    }
                };
                // 60 × 1000 = 60000 milliseconds, one tick per minute.
                _timer.Interval = 60 * 1000;
                _timer.Enabled = true;
                _timer.Start();
            }
            return;
        }


        /// <summary>
        /// Looks up the native text for code and appends the numeric code and a short step tag: "i"
        /// for Init, "gl" for GetLicense, "gls" for both the info and status reads. For example,
        /// -1074 during Init gives "Nalpeiron: &lt;text&gt; -1074 i". A null text formats as empty.
        /// </summary>
        private string GetErrorMessage(int code, string f)
        {
            var s = "";
            Shafer.GetErrorMessage(code, ref s);
            return string.Format("Nalpeiron: {0} {1} {2}", s, code, f);
        }


        /// <summary>
        /// Tries three sources in order: the Nalperion setting, license.txt in
        /// StaticHomerBase.LicenseDirectory, then license.txt beside the application base
        /// directory. It returns null when neither file exists. A whitespace-only setting falls
        /// through to the files. File contents are returned exactly as read, without trimming.
        /// </summary>
        private string GetLicense()
        {
            // if user has a key, which might be an old one, use it 
            var licenseCode = Settings.Default.Nalperion;
            if (!string.IsNullOrWhiteSpace(licenseCode))
            {
                return licenseCode;
            }
            var path = Path.Combine(StaticHomerBase.LicenseDirectory, "license.txt");
            if (File.Exists(path))
            {
                return File.ReadAllText(path);
            }
            path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "license.txt");
            if (!File.Exists(path))
            {
                return null;
            }
            return File.ReadAllText(path);
        }


        public string Name { get => "Nalpeiron"; }


        /// <summary>
        /// Only Retry assigns this. It stays at the enum default until Retry reaches the authorized
        /// path.
        /// </summary>
        public ModuleManager.BaseLicenses BaseLicense { get; private set; }

        /// <summary>
        /// True once BaseLicense differs from its enum default, which only happens after Retry
        /// passes the status checks.
        /// </summary>
        public bool Valid { get => BaseLicense != default(ModuleManager.BaseLicenses); }


        /// <summary>
        /// The negation of IsConcurrent, so trial, network, unknown and every other non-concurrent
        /// type all report node-locked. Close relies on this to decide whether to return the
        /// license.
        /// </summary>
        public bool NodeLocked => !IsConcurrent();


        /// <summary>
        /// Delegates to IsPermanent, which is evaluated from _licenseType each time the property is
        /// read.
        /// </summary>
        public bool Permanent => IsPermanent();


        /// <summary>
        /// DateTime.MaxValue when the library gives no subscription date, the parsed date when
        /// parsing succeeds, otherwise default(DateTime).
        /// </summary>
        public DateTime Expiration { get; private set; }


        /// <summary>
        /// Returns a fixed string, not the _customerId constant passed to Init.
        /// </summary>
        public string CustomerId => "pro test";


        /// <summary>Return specific HostId (e.g., MAC *OR* drive serial)</summary>
        public string HostId { get; private set; }


        /// <summary>
        /// Always returns the fixed string "1".
        /// </summary>
        public string OldHostId => "1";


        /// <summary>
        /// Same value Retry sends as the Version field in ApplicationStart.
        /// </summary>
        public string BaseProductVersion => StaticHomerBase.Version;


        /// <summary>
        /// Formats Expiration with the current culture; when no subscription date was found it
        /// shows DateTime.MaxValue.
        /// </summary>
        public string Products => "Expires: " + Expiration;
        

        /// <summary>
        /// Maps a product name to a feature code with an exact, case-sensitive match, for example
        /// "hydrogen" to "hy". It then asks the library for that feature's status. It returns
        /// normally only when the feature is authorized and throws LicenseException otherwise, so
        /// callers use the absence of an exception as the grant.
        /// </summary>
        public void Checkout(string product, string version)
        {
            string name;
            switch (product)
            {
                case "advancedgrid":
                    name = "ag";
                    break;
                case "advancedload":
                    name = "al";
                    break;
                case "biomass":
                    name = "bm";
                    break;
                case "combinedheatpower":
                    name = "chp";
                    break;
                case "hydro":
                    name = "hydro";
                    break;
                case "hydrogen":
                    name = "hy";
                    break;
                case "multiyear":
                    name = "my";
                    break;
                case "advancedstorage":
                    name = "as";
                    break;
                case "matlablink":
                    name = "ml";
                    break;
                case "sdk":
                    name = "sdk";
                    break;
                case "proprietary":
                    name = "prop";
                    break;
                // Any name not listed, including different casing such as "Hydro", throws before
                // the library is contacted.
                default:
                    throw new LicenseException("Can't parse " + product + " to Nalpeiron name");
            }

            var status = 0;
            var result = _nalp.GetFeatureStatus(name, ref status);
            // Only a negative call result, after the offset is subtracted, is treated as a call
            // error. Zero and positive results go on to the status check.
            if (result < 0)
            {
                throw new LicenseException(string.Format("NALP error {0}", result));
            }
            // 1 is FEATSTATUS_AUTH. Any other value throws with the number, for example "NALP
            // status -4" for FEATSTATUS_UNAUTH, or "NALP status 0" when the status is unset.
            if (status != 1)
            {
                throw new LicenseException(string.Format("NALP status {0}", status));
            }
        }


        /// <summary>
        /// True only for the six concurrent types listed. The network (daemon) types 7 to 10 are
        /// not among them, so NodeLocked reports them as node-locked.
        /// </summary>
        public bool IsConcurrent()
        {
            return
                _licenseType == Shafer.LicenseType.LTYPE_PERMANENT_CONCURRENT ||
                _licenseType == Shafer.LicenseType.LTYPE_SUBSCRIPTION_CONCURRENT ||
                _licenseType == Shafer.LicenseType.LTYPE_ACCOUNT_PERMANENT_CONCURRENT ||
                _licenseType == Shafer.LicenseType.LTYPE_ACCOUNT_SUBSCRIPTION_CONCURRENT ||
                _licenseType == Shafer.LicenseType.LTYPE_LTCO_CONCURRENT ||
                _licenseType == Shafer.LicenseType.LTYPE_ACCOUNT_LTCO_CONCURRENT;
        }


        /// <summary>
        /// True for four types: the permanent node-locked and concurrent types, with and without
        /// account. Network permanent (7) and the long-term checkout types are not included.
        /// </summary>
        public bool IsPermanent()
        {
            return
                _licenseType == Shafer.LicenseType.LTYPE_PERMANANT_NODE_LOCKED ||
                _licenseType == Shafer.LicenseType.LTYPE_PERMANENT_CONCURRENT ||
                _licenseType == Shafer.LicenseType.LTYPE_ACCOUNT_PERMANENT_NODE_LOCKED ||
                _licenseType == Shafer.LicenseType.LTYPE_ACCOUNT_PERMANENT_CONCURRENT;
        }


        /// <summary>
        /// Returns the license only for concurrent types, and it uses the code from the Nalperion
        /// setting, not a code read from license.txt. It then logs the user off and ends the
        /// application session. LogUserOff has to come before ApplicationEnd, because
        /// ApplicationEnd closes the library. No returned status is checked.
        /// </summary>
        public void Close()
        {
            var licenseCode = Settings.Default.Nalperion;
            if (!NodeLocked)
            {
                _nalp.ReturnLicense(licenseCode);
            }
            _nalp.LogUserOff(StaticHomerBase.Email, _userTxn);
            _nalp.ApplicationEnd(StaticHomerBase.Email);
        }


        // based on example Shafer.cs from Nalpeiron
        private class Shafer
        {

            /// <summary>
            /// Filled by NSAAppStart in ApplicationStart and handed back to NSAAppStop in
            /// ApplicationEnd, so both must run on the same Shafer instance.
            /// </summary>
            public uint ApplicationTxnID;
            /// <summary>
            /// Set only by Init, and only when X, Y and Z are all nonzero. Most NSL wrappers
            /// subtract it from their result, as do NSAGetHostName and NSATestInternetConnection.
            /// The other NSA analytics calls, NSAGetComputerID, the privacy calls, the version and
            /// error-message lookups, and the two calls inside Init return raw values.
            /// </summary>
            private uint SecurityOffset;


            // Dll Imports. Note that native functions return a status, in integer form.
            // If the status is positive the function has succeeded (E.g. statuses such as true, success, authorized).
            // If the status is negative, then the status is a native error code. Note that
            // If the error number is a negative from 2000 to 5000, then this indicates an error generated by the native
            // PINSOFT libraries. These error messages may be looked up in a .csv file that is bundled with the native library.


            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NalpLibOpen(Byte[] XMLParms);

            /// <summary>
            /// Called by ApplicationEnd and ApplicationEndNSL to end the session opened by
            /// NalpLibOpen in Init.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NalpLibClose();

            /// <summary>
            /// Imports that return a string hand back a native pointer through out IntPtr. Each
            /// wrapper copies it with Marshal.PtrToStringAnsi and then releases it with NSLFree or
            /// NSAFree.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NalpGetFilepath(Byte[] Extension, out IntPtr Filepath);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetHostName(out IntPtr Hostname);

            /// <summary>
            /// The license state comes back through the out parameter, separate from the call
            /// status returned as int.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetLicenseStatus(out int LicenseStatus);

            /// <summary>
            /// Takes the license code and registration data as byte arrays. The GetLicense wrapper
            /// below discards the LicenseStatus it fills.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetLicense(Byte[] LicenseCode, ref int LicenseStatus, Byte[] RegInfo);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetComputerID(out IntPtr ComputerID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAGetComputerID(out IntPtr ComputerID);

            /// <summary>
            /// The Sec imports fill two integers. The wrappers keep only the first and pass a local
            /// throwaway for the second.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetSubExpSec(ref int ExpirySecs, ref int EpochSecs);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetSubExpDate(out IntPtr ExpiryDateTime);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetTrialExpSec(ref int ExpirySecs, ref int EpochSecs);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetTrialExpDate(out IntPtr ExpiryDateTime);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetLeaseExpSec(ref int ExpirySecs, ref int EpochSecs);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetLeaseExpDate(out IntPtr ExpiryDateTime);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetMaintExpSec(ref int ExpirySecs, ref int EpochSecs);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetMaintExpDate(out IntPtr ExpiryDateTime);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLHelloWorld();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLTestConnection();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetTimeStamp(ref long EpochSecs);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAHelloWorld();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLReturnLicense(Byte[] LicenseCode, ref int LicenseStatus);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetUDFValue(Byte[] Fieldname, out IntPtr FieldValue);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetVMInfo(ref uint isVM, out IntPtr vmType);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLPutUDFValue(Byte[] Fieldname, Byte[] FieldValue);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLImportCertificate(Byte[] LicenseNumber, ref int LicenseStatus, Byte[] Certificate);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetActivationCertReq(Byte[] LicenseNumber, Byte[] RegInfo, out IntPtr Certificate);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetDeactivationCertReq(Byte[] LicenseNumber, out IntPtr Certificate);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NalpGetErrorMsg(int ErrorNumber, out IntPtr ErrorMessage);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetVersion(out IntPtr Version);

            /// <summary>
            /// Frees buffers returned by the NSL string functions; the wrappers call it after
            /// copying the string.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLFree(IntPtr myvar);

            /// <summary>
            /// Although declared as IntPtr, these two outputs are read by GetLicenseInfo as integer
            /// values, not dereferenced as pointers.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetLicenseInfo(out IntPtr licenseType, out IntPtr actType);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetNumbAvailProc(ref int maxProc, ref int availProc);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLCheckoutFeature(byte[] featureName, ref int featureStat, byte[] licenseNo);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLReturnFeature(byte[] featureName, byte[] licenseNo);

            /// <summary>
            /// Called by Checkout through GetFeatureStatus; the feature status it writes is
            /// compared against 1 there.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetFeatureStatus(byte[] featureName, ref int featureStatus);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetCounter(byte[] counterName, ref ulong count);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLIncrementUsage(byte[] counterName, ref ulong count);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLCheckoutPool(byte[] PoolName, uint NumToCheckOut, ref int Poolstatus, byte[] licenseNo);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLReturnPool(byte[] PoolName, uint NumToCheckIn, byte[] licenseNo);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetPoolStatus(byte[] PoolName, ref uint NumCheckedOut, ref int Poolstatus);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetPoolInfo(byte[] PoolName, ref uint PoolMax, ref uint PoolAmt, ref int PoolStatus);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAClose();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSALogin(byte[] Username, byte[] nsaClientData, ref uint TxnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSALogout(byte[] Username, byte[] nsaClientData, ref uint TxnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAFeatureStart(byte[] Username, byte[] FeatureCode, byte[] nsaClientData, ref uint TxnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAFeatureStop(byte[] Username, byte[] FeatureCode, byte[] nsaClientData, ref uint TxnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAException(byte[] Username, byte[] ExceptionCode, byte[] Description, byte[] nsaClientData, ref uint TxnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSASysInfo(byte[] Username, byte[] AppLanguage, byte[] Version, byte[] Edition, byte[] Build, byte[] LicenseStatus, byte[] nsaClientData, ref uint TxnID);

            /// <summary>
            /// NSAAppStart and NSAAppStop share ApplicationTxnID through ref, so the stop call
            /// refers back to the same start transaction.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAAppStart(byte[] username, byte[] nsaClientData, ref uint TxnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAAppStop(byte[] username, byte[] nsaClientData, ref uint TxnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLValidateLibrary(int CustomerID, int ProductID);

            /// <summary>
            /// Init calls this NSA variant with the customer and product IDs after the library has
            /// opened. NSLValidateLibrary is not called in this file.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAValidateLibrary(int CustomerID, int ProductID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAGetPrivacy();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSASetPrivacy(short PrivSetting);

            /// <summary>
            /// Called at the end of ApplicationStart and at the start of ApplicationEnd, each time
            /// with a local transaction ID.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSASendCache(byte[] Username, ref uint TxnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAGetStats(out IntPtr ReturnStats);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSATestConnection();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAGetVersion(out IntPtr Version);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAGetHostName(out IntPtr Hostname);

            /// <summary>
            /// Frees buffers from NSA string functions, as done in Stats and NSAGetHostName.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAFree(IntPtr myvar);


            // Wrapper functions around the Dll Imports.


            public Shafer() { }


            /// <summary>
            /// Builds the library parameters as XML, opens the library, then validates it. It
            /// returns a negative open status unchanged, returns 0 with BadImage set when the image
            /// cannot be loaded, and otherwise returns the raw validation status. Other load
            /// failures, such as DllNotFoundException, are not caught and reach the Nalpeiron
            /// constructors.
            /// </summary>
            public int Init(int CustomerID, int ProductID, UInt32 X, UInt32 Y, UInt32 Z, ref bool BadImage)
            {
                int NalpStatus = 0;

                // Random.Next(1, 500) yields 1 to 499. The same value is sent to the library as
                // SecurityValue and, when X, Y and Z are nonzero, used to compute SecurityOffset.
                UInt32 SecurityValue = (UInt32)new Random().Next(1, 500);
                if (X != 0 && Y != 0 && Z != 0)
                {
                    // Calculate the Security offset
                    SecurityOffset = (UInt32)CalculateSecurityOffSet(SecurityValue, X, Y, Z);
                }
         
                // Dictionary.Add throws on a duplicate key, so each branch below must call
                // SetProxyInfo exactly once and no key may be added twice.
                Dictionary<string, string> ValuePair = new Dictionary<string, string>();

                ValuePair.Add("LogLevel", "4");
                ValuePair.Add("OfflineMode", "0");
                // Logs go under the roaming application data folder, in the same directory later
                // used for WorkDir.
                ValuePair.Add("LogDir", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Nalpeiron");
                ValuePair.Add("LogQLen", "300");
                ValuePair.Add("CacheQLen", "25");
                ValuePair.Add("SoapThreadsMin", "10"); // Minimum number of Soap Threads should be 10. Increase if necessary.
                ValuePair.Add("SoapThreadsMax", "10");

                ProxyModel pi = Settings.Default.Proxy;
                // A null setting or Required not true takes the else branch, which sends four
                // empty proxy entries.
                if (pi?.Required == true)
                {
                    if (pi.AskPassword)
                    {
                        // ShowDialog blocks until the window closes. The window is given pi as its
                        // DataContext, and pi's values are read only after it closes.
                        new ProxyPasswordWindow { DataContext = pi }.ShowDialog();
                        SetProxyInfo(ValuePair, pi);
                    }
                    else
                    {
                        SetProxyInfo(ValuePair, pi);
                    }
                }
                else
                {
                    SetProxyInfo(ValuePair, null);
                }

                ValuePair.Add("NSAEnabled", "1"); // Set this to "1" only if NSA functionality required.
                ValuePair.Add("NSLEnabled", "1"); // Set this to "1" only if NSL functionality required.
                ValuePair.Add("SecurityValue", SecurityValue.ToString());
                ValuePair.Add("WorkDir", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Nalpeiron"); // Set this to proper Directory where the library will store it's file.
                ValuePair.Add("Encrypt", "0"); // Sets encryption used for Key data. (Refer Wiki for more info)
                ValuePair.Add("DaemonIP", ""); // Set this to your NSDaemon's IP address.
                ValuePair.Add("DaemonPort", ""); // Set this to your NSDaemon's listening port.
                ValuePair.Add("DaemonUser", ""); // Set this to your NSDaemon's registered username.
                ValuePair.Add("DaemonPass", ""); // Set this to the password for your registered NSDaemon user.

                // With the tag name given, the result has the form
                // <data><SHAFERXMLParams>…</SHAFERXMLParams></data>, with one child element per
                // dictionary key.
                var x = ConstructXMLVariableTag(ValuePair, "SHAFERXMLParams");
                byte[] XMLParams = Encoding.UTF8.GetBytes((x == null) ? "" : x);
                try
                {
                    NalpStatus = NalpLibOpen(XMLParams);

                    if (NalpStatus < 0)
                    {
                        return NalpStatus;
                    }
                }
                catch (BadImageFormatException)
                {
                    BadImage = true;
                    return NalpStatus;
                }

                // Runs only when the open status was non-negative. Its result is returned without
                // subtracting SecurityOffset.
                NalpStatus = NSAValidateLibrary(CustomerID, ProductID);
                return NalpStatus;
            }


            /// <summary>
            /// Adds all four proxy keys. A null pi gives empty strings, and GetDecryptedPassword is
            /// called only when pi is not null.
            /// </summary>
            private void SetProxyInfo(Dictionary<string, string> proxyParams, ProxyModel pi)
            {
                proxyParams.Add("ProxyIP", pi?.Address ?? string.Empty);
                proxyParams.Add("ProxyPort", pi?.Port ?? string.Empty);
                proxyParams.Add("ProxyUsername",  pi?.User ?? string.Empty);
                proxyParams.Add("ProxyPassword",  pi?.GetDecryptedPassword() ?? string.Empty);
            }


            /// <summary>
            /// Makes three calls and stops at the first nonzero status: app start (using the
            /// ApplicationTxnID field), system info, then sending the cache. The last two share a
            /// local TxnID that starts at 0. An empty string argument is passed as a null pointer,
            /// while a null argument becomes a zero-length array. ClientData is always empty here,
            /// so it is always passed as null.
            /// </summary>
            public int ApplicationStart(string Username, string AppLanguage, string Version, string Edition, string Build, string LicenseStatus)
            {

                int NalpStatus = 0;

                uint TxnID = 0;
                string ClientData = "";
                var p = Encoding.UTF8.GetBytes((ClientData == null) ? "" : ClientData);
                byte[] UN = Encoding.UTF8.GetBytes((Username == null) ? "" : Username);
                NalpStatus = NSAAppStart((Username == "") ? null : UN, (ClientData == "") ? null : p, ref ApplicationTxnID);
                if (NalpStatus != 0)
                {
                    return NalpStatus;
                }
                // NSASysInfo
                byte[] AL = Encoding.UTF8.GetBytes((AppLanguage == null) ? "" : AppLanguage);
                byte[] Ver = Encoding.UTF8.GetBytes((Version == null) ? "" : Version);
                byte[] B = Encoding.UTF8.GetBytes((Build == null) ? "" : Build);
                byte[] Ed = Encoding.UTF8.GetBytes((Edition == null) ? "" : Edition);
                byte[] LS = Encoding.UTF8.GetBytes((LicenseStatus == null) ? "" : LicenseStatus);
                NalpStatus = NSASysInfo((Username == "") ? null : UN, (AppLanguage == "") ? null : AL, (Version == "") ? null : Ver, (Edition == "") ? null : Ed, (Build == "") ? null : B, (LicenseStatus == "") ? null : LS, (ClientData == "") ? null : p, ref TxnID);
                if (NalpStatus != 0)
                {
                    return NalpStatus;
                }
                // UN is passed here even when Username is empty, unlike the two calls above.
                NalpStatus = NSASendCache(UN, ref TxnID);
                return NalpStatus;
            }


            /// <summary>
            /// Passes the native value straight through, without SecurityOffset.
            /// </summary>
            public int GetPrivacy()
            {
                int NalpStatus = 0;

                NalpStatus = NSAGetPrivacy();

                return NalpStatus;
            }


            /// <summary>
            /// Casts the enum to short to match the import, so OFF, ON and NOT_SET arrive as 0, 1
            /// and 2.
            /// </summary>
            public int SetPrivacy(PrivacyValues Privacy)
            {
                int NalpStatus = 0;

                NalpStatus = NSASetPrivacy((short)Privacy);

                return NalpStatus;
            }


            /// <summary>
            /// Sends cached data, then stops the app with ApplicationTxnID. The library is closed
            /// only when the stop returns 0. It returns the stop status when nonzero, otherwise the
            /// close status.
            /// </summary>
            public int ApplicationEnd(string Username)
            {
                int NalpStatus = 0;

                uint TxnID = 0;
                string ClientData = "";
                var p = Encoding.UTF8.GetBytes((ClientData == null) ? "" : ClientData);

                byte[] UN = Encoding.UTF8.GetBytes((Username == null) ? "" : Username);
                NalpStatus = NSASendCache(UN, ref TxnID);
                NalpStatus = NSAAppStop((Username == "") ? null : UN, (ClientData == "") ? null : p, ref ApplicationTxnID);
                if (NalpStatus != 0)
                {
                    return NalpStatus;
                }
                NalpStatus = NalpLibClose();
                return NalpStatus;
            }


            /// <summary>
            /// Closes the library without the NSA cache and stop steps that ApplicationEnd performs
            /// first.
            /// </summary>
            public int ApplicationEndNSL()
            {
                int NalpStatus = 0;

                NalpStatus = NalpLibClose();

                return NalpStatus;
            }


            /// <summary>
            /// The native call writes the transaction ID into the caller's variable through ref.
            /// Retry passes _userTxn here so Close can log off the same session.
            /// </summary>
            public int LogUserOn(string Username, ref uint TxnID)
            {
                int NalpStatus = 0;

                string ClientData = "";
                var p = Encoding.UTF8.GetBytes((ClientData == null) ? "" : ClientData);

                byte[] UN = Encoding.UTF8.GetBytes((Username == null) ? "" : Username);
                NalpStatus = NSALogin((Username == "") ? null : UN, (ClientData == "") ? null : p, ref TxnID);

                return NalpStatus;
            }


            /// <summary>
            /// TxnID is taken by value, so whatever the native logout writes back is not seen by
            /// the caller.
            /// </summary>
            public int LogUserOff(string Username, uint TxnID)
            {
                int NalpStatus = 0;

                string ClientData = "";
                var p = Encoding.UTF8.GetBytes((ClientData == null) ? "" : ClientData);

                byte[] UN = Encoding.UTF8.GetBytes((Username == null) ? "" : Username);
                NalpStatus = NSALogout((Username == "") ? null : UN, (ClientData == "") ? null : p, ref TxnID);

                return NalpStatus;
            }


            /// <summary>
            /// Unlike LogUserOn, the user name is always passed as an array, even when empty. TxnID
            /// is returned through ref so FeatureEnd can be given the same number.
            /// </summary>
            public int FeatureStart(string Username, string FeatureCode, ref uint TxnID)
            {
                int NalpStatus = 0;

                string ClientData = "";
                var p = Encoding.UTF8.GetBytes((ClientData == null) ? "" : ClientData);

                byte[] UN = Encoding.UTF8.GetBytes((Username == null) ? "" : Username);
                byte[] FC = Encoding.UTF8.GetBytes((FeatureCode == null) ? "" : FeatureCode);
                NalpStatus = NSAFeatureStart(UN, FC, (ClientData == "") ? null : p, ref TxnID);

                return NalpStatus;
            }


            public int FeatureEnd(string Username, string FeatureCode, uint TxnID)
            {
                int NalpStatus = 0;

                string ClientData = "";
                var p = Encoding.UTF8.GetBytes((ClientData == null) ? "" : ClientData);

                byte[] UN = Encoding.UTF8.GetBytes((Username == null) ? "" : Username);
                byte[] FC = Encoding.UTF8.GetBytes((FeatureCode == null) ? "" : FeatureCode);
                NalpStatus = NSAFeatureStop(UN, FC, (ClientData == "") ? null : p, ref TxnID);

                return NalpStatus;
            }


            /// <summary>
            /// Unlike the other wrappers, Username is encoded as given, so a null Username makes
            /// Encoding.UTF8.GetBytes throw ArgumentNullException.
            /// </summary>
            public int Exception(string Username, string ExceptionCode, string Description)
            {
                int NalpStatus = 0;

                uint TxnID = 0;
                string ClientData = "";
                var p = Encoding.UTF8.GetBytes((ClientData == null) ? "" : ClientData);

                byte[] UN = Encoding.UTF8.GetBytes(Username);
                byte[] EC = Encoding.UTF8.GetBytes((ExceptionCode == null) ? "" : ExceptionCode);
                byte[] D = Encoding.UTF8.GetBytes((Description == null) ? "" : Description);
                NalpStatus = NSAException(UN, EC, D, (ClientData == "") ? null : p, ref TxnID);

                return NalpStatus;
            }


            /// <summary>
            /// Copies the statistics string, frees the buffer with NSAFree, and returns the status
            /// without subtracting the offset.
            /// </summary>
            public int Stats(out string Stats)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSAGetStats(out myPtr);
                Stats = Marshal.PtrToStringAnsi(myPtr);

                NSAFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Each IntPtr value is read as Int32 and converted to uint. Convert.ToUInt32 throws
            /// OverflowException if either value is negative.
            /// </summary>
            public int GetLicenseInfo(ref uint LicenseType, ref uint ActivationType)
            {
                int NalpStatus = 0;

                IntPtr myPtr1 = new IntPtr();
                IntPtr myPtr2 = new IntPtr();
                // The status has the offset subtracted; the two type values are not adjusted.
                NalpStatus = NSLGetLicenseInfo(out myPtr1, out myPtr2) - (int)SecurityOffset;
                LicenseType = Convert.ToUInt32(myPtr1.ToInt32());
                ActivationType = Convert.ToUInt32(myPtr2.ToInt32());

                return NalpStatus;
            }


            /// <summary>
            /// Same pattern as the other string getters: call, subtract the offset, copy the ANSI
            /// string, free it with NSLFree.
            /// </summary>
            public int GetFilePath(string Extension, ref string Path)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NalpGetFilepath(Encoding.UTF8.GetBytes((Extension == null) ? "" : Extension), out myPtr) - (int)SecurityOffset;
                Path = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Overloads the extern of the same name. The ref string parameter selects this
            /// wrapper, and the out IntPtr parameter selects the import.
            /// </summary>
            public int NSLGetHostName(ref string HostName)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSLGetHostName(out myPtr) - (int)SecurityOffset;
                HostName = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            public int NSLGetVMInfo(ref uint isVM, ref string vmType)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSLGetVMInfo(ref isVM, out myPtr) - (int)SecurityOffset;
                vmType = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            public int NSAGetHostName(ref string HostName)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSAGetHostName(out myPtr) - (int)SecurityOffset;
                HostName = Marshal.PtrToStringAnsi(myPtr);

                NSAFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Used by Retry to fill HostId. The status has the offset subtracted.
            /// </summary>
            public int NSLGetComputerID(out string ComputerID)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSLGetComputerID(out myPtr) - (int)SecurityOffset;
                ComputerID = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Unlike its NSL counterpart, this returns the status without subtracting
            /// SecurityOffset.
            /// </summary>
            public int NSAGetComputerID(out string ComputerID)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSAGetComputerID(out myPtr);
                ComputerID = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Only the call status has the offset subtracted; LicenseStatus is written through
            /// unchanged.
            /// </summary>
            public int GetLicenseStatus(ref int LicenseStatus)
            {
                int NalpStatus = 0;

                NalpStatus = NSLGetLicenseStatus(out LicenseStatus) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// An empty license code is passed as a null pointer, a null one as an empty array.
            /// Registration data is always passed as an array. The license state filled by the call
            /// is dropped, so callers read it afterwards with GetLicenseStatus, as Retry does.
            /// </summary>
            public int GetLicense(string LicenseCode, string RegistrationData)
            {
                int NalpStatus = 0;

                int LicenseStatus = 0;
                byte[] LC = Encoding.UTF8.GetBytes((LicenseCode == null) ? "" : LicenseCode);
                byte[] BRegistrationData = Encoding.UTF8.GetBytes((RegistrationData == null) ? "" : RegistrationData);
                NalpStatus = NSLGetLicense((LicenseCode == "") ? null : LC, ref LicenseStatus, BRegistrationData) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// Used by Close for concurrent licenses. The license code is passed as an array even
            /// when empty.
            /// </summary>
            public int ReturnLicense(string LicenseCode)
            {
                int NalpStatus = 0;

                int LicenseStatus = 0;
                byte[] LC = Encoding.UTF8.GetBytes((LicenseCode == null) ? "" : LicenseCode);
                NalpStatus = NSLReturnLicense(LC, ref LicenseStatus) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// Checkout treats a negative result as a call error and reads featureStatus for the
            /// grant.
            /// </summary>
            public int GetFeatureStatus(string featureName, ref int featureStatus)
            {
                int NalpStatus = 0;

                byte[] FN = Encoding.UTF8.GetBytes((featureName == null) ? "" : featureName);
                NalpStatus = NSLGetFeatureStatus(FN, ref featureStatus) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// Keeps only the first value filled by the native call; Junk is thrown away.
            /// </summary>
            public int GetTrialExpirySecs(ref int Seconds)
            {
                int NalpStatus = 0;

                int Junk = 0;
                NalpStatus = NSLGetTrialExpSec(ref Seconds, ref Junk) - (int)SecurityOffset;

                return NalpStatus;
            }


            public int GetTrialExpiryDate(ref string TrialExpiryDate)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();
                NalpStatus = NSLGetTrialExpDate(out myPtr) - (int)SecurityOffset;
                TrialExpiryDate = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            public int GetSubscriptionExpirySecs(ref int Seconds)
            {
                int NalpStatus = 0;

                int Junk = 0;
                NalpStatus = NSLGetSubExpSec(ref Seconds, ref Junk) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// Retry uses this, and treats a null string as no subscription expiry.
            /// </summary>
            public int GetSubscriptionExpiryDate(ref string SubscriptionExpiryDate)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSLGetSubExpDate(out myPtr) - (int)SecurityOffset;
                SubscriptionExpiryDate = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            public int GetLeaseExpirySecs(ref int Seconds)
            {
                int NalpStatus = 0;

                int Junk = 0;
                NalpStatus = NSLGetLeaseExpSec(ref Seconds, ref Junk) - (int)SecurityOffset;

                return NalpStatus;
            }


            public int GetLeaseExpiryDate(ref string LeaseExpiryDate)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSLGetLeaseExpDate(out myPtr) - (int)SecurityOffset;
                LeaseExpiryDate = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            public int GetMaintenanceExpirySecs(ref int Seconds)
            {
                int NalpStatus = 0;

                int Junk = 0;
                NalpStatus = NSLGetMaintExpSec(ref Seconds, ref Junk) - (int)SecurityOffset;

                return NalpStatus;
            }


            public int GetMaintenanceExpiryDate(ref string MaintenanceExpiryDate)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSLGetMaintExpDate(out myPtr) - (int)SecurityOffset;
                MaintenanceExpiryDate = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Passes the timestamp through ref unchanged and adjusts only the status.
            /// </summary>
            public int GetTimeStamp(ref long Timestamp)
            {
                int NalpStatus = 0;

                NalpStatus = NSLGetTimeStamp(ref Timestamp) - (int)SecurityOffset;
                return NalpStatus;
            }


            /// <summary>
            /// Reads a user-defined field by name through NSLGetUDFValue and returns its value as a
            /// copied string.
            /// </summary>
            public int GetAAFieldValue(string Fieldname, ref string FieldValue)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();
                byte[] FN = Encoding.UTF8.GetBytes((Fieldname == null) ? "" : Fieldname);

                NalpStatus = NSLGetUDFValue(FN, out myPtr) - (int)SecurityOffset;
                FieldValue = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            public int NSLTestInternetConnection()
            {
                int NalpStatus = 0;

                NalpStatus = NSLTestConnection() - (int)SecurityOffset;

                return NalpStatus;
            }


            public int NSATestInternetConnection()
            {
                int NalpStatus = 0;

                NalpStatus = NSATestConnection() - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// Both counts come back through ref; only the status is adjusted by the offset.
            /// </summary>
            public int GetNumbAvailProc(ref int Maximum, ref int Available)
            {
                int NalpStatus = 0;

                NalpStatus = NSLGetNumbAvailProc(ref Maximum, ref Available) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// The arguments reach the import in reverse order: feature name first, then license
            /// code.
            /// </summary>
            public int CheckinFloatingFeature(string LicenseCode, string FeatureName)
            {
                int NalpStatus = 0;

                byte[] LC = Encoding.UTF8.GetBytes((LicenseCode == null) ? "" : LicenseCode);
                byte[] FTName = Encoding.UTF8.GetBytes((FeatureName == null) ? "" : FeatureName);

                NalpStatus = NSLReturnFeature(FTName, LC) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// As with check-in, the feature name comes first and the license code last in the
            /// native call. FeatureStatus returns the checkout state.
            /// </summary>
            public int CheckoutFloatingFeature(string LicenseCode, string FeatureName, ref int FeatureStatus)
            {
                int NalpStatus = 0;

                byte[] LC = Encoding.UTF8.GetBytes((LicenseCode == null) ? "" : LicenseCode);
                byte[] FTName = Encoding.UTF8.GetBytes((FeatureName == null) ? "" : FeatureName);

                NalpStatus = NSLCheckoutFeature(FTName, ref FeatureStatus, LC) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// Produces the deactivation request for the given code as a copied string.
            /// </summary>
            public int GetDeactivationCert(string LicenseCode, ref string Certificate)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();
                byte[] LC = Encoding.UTF8.GetBytes((LicenseCode == null) ? "" : LicenseCode);
                NalpStatus = NSLGetDeactivationCertReq(LC, out myPtr) - (int)SecurityOffset;
                Certificate = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Produces the activation request for the code and registration data as a copied
            /// string.
            /// </summary>
            public int GetActivationCert(string LicenseCode, ref string Certificate, string regdata)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                byte[] LC = Encoding.UTF8.GetBytes((LicenseCode == null) ? "" : LicenseCode);
                byte[] r = Encoding.UTF8.GetBytes((regdata == null) ? "" : regdata);
                NalpStatus = NSLGetActivationCertReq(LC, r, out myPtr) - (int)SecurityOffset;
                Certificate = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Static, so it can be used without an instance, as Nalpeiron.GetErrorMessage does.
            /// Its status is not offset-adjusted, and the message is null if the library returns a
            /// zero pointer.
            /// </summary>
            public static int GetErrorMessage(int ErrorCode, ref string ErrorMessage)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NalpGetErrorMsg(ErrorCode, out myPtr);
                ErrorMessage = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Static lookup of the NSL library version string, freed with NSLFree.
            /// </summary>
            public static int NSLGetLibVersion(ref string Version)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSLGetVersion(out myPtr);
                Version = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Static lookup of the NSA library version string, freed with NSAFree.
            /// </summary>
            public static int NSAGetLibVersion(ref string Version)
            {
                int NalpStatus = 0;

                IntPtr myPtr = new IntPtr();

                NalpStatus = NSAGetVersion(out myPtr);
                Version = Marshal.PtrToStringAnsi(myPtr);

                NSAFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Sends the certificate for the given license code. As in GetLicense, an empty code is
            /// passed as a null pointer and the returned license state is dropped.
            /// </summary>
            public int ImportActivationCert(string LicenseCode, string Certificate)
            {
                int NalpStatus = 0;

                int LicenseStatus = 0;
                IntPtr myPtr = new IntPtr();
                byte[] LC = Encoding.UTF8.GetBytes((LicenseCode == null) ? "" : LicenseCode);
                byte[] C = Encoding.UTF8.GetBytes((Certificate == null) ? "" : Certificate);
                NalpStatus = NSLImportCertificate((LicenseCode == "") ? null : LC, ref LicenseStatus, C) - (int)SecurityOffset;
                Certificate = Marshal.PtrToStringAnsi(myPtr);

                NSLFree(myPtr);

                return NalpStatus;
            }


            /// <summary>
            /// Returns NumToCheckIn elements to the named pool under the license code.
            /// </summary>
            public int CheckinElements(string Poolname, uint NumToCheckIn, string LicenseCode)
            {
                int NalpStatus = 0;

                byte[] LC = Encoding.UTF8.GetBytes((LicenseCode == null) ? "" : LicenseCode);
                NalpStatus = NSLReturnPool(Encoding.UTF8.GetBytes((Poolname == null) ? "" : Poolname), NumToCheckIn, LC) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// Requests NumToCheckOut elements from the named pool. The pool state is written to
            /// status, using the POOLSTATUS values.
            /// </summary>
            public int CheckoutElements(string Poolname, uint NumToCheckOut, ref int status, string LicenseCode)
            {
                int NalpStatus = 0;

                byte[] LC = Encoding.UTF8.GetBytes((LicenseCode == null) ? "" : LicenseCode);
                NalpStatus = NSLCheckoutPool(Encoding.UTF8.GetBytes((Poolname == null) ? "" : Poolname), NumToCheckOut, ref status, LC) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// Reports how many elements are checked out and the pool state, without changing them.
            /// </summary>
            public int GetPoolStatus(string Poolname, ref uint NumCheckedOut, ref int status)
            {
                int NalpStatus = 0;

                NalpStatus = NSLGetPoolStatus(Encoding.UTF8.GetBytes((Poolname == null) ? "" : Poolname), ref NumCheckedOut, ref status) - (int)SecurityOffset;

                return NalpStatus;
            }


            /// <summary>
            /// Fills the pool maximum, the current amount and the state in one call.
            /// </summary>
            public int GetPoolInfo(string Poolname, ref uint PoolMax, ref uint PoolAmt, ref int PoolStatus)
            {
                int NalpStatus = 0;

                NalpStatus = NSLGetPoolInfo(Encoding.UTF8.GetBytes((Poolname == null) ? "" : Poolname), ref PoolMax, ref PoolAmt, ref PoolStatus) - (int)SecurityOffset;

                return NalpStatus;
            }


            // ToStringEnums works on the Enumerations to look up the Descriptions
            public static string ToStringEnums(System.Enum en)
            {
                // Looks up the member whose name matches the value's ToString. For a value with no
                // defined member, ToString gives the number, no member is found, and the number is
                // returned, for example "-999".
                MemberInfo[] memberInfo = en.GetType().GetMember(en.ToString());
                if (memberInfo != null && memberInfo.Length > 0)
                {
                    object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attrs != null && attrs.Length > 0)
                    {
                        // For a defined member this returns its Description text, for example
                        // PROD_SUBSCRIPTION_EXPIRED gives "Subscription Expired".
                        return ((DescriptionAttribute)attrs[0]).Description;
                    }
                }
                return en.ToString();
            }


            // ConstructXMLVariableTag converts the Dictionary list of parameters to XML
            public string ConstructXMLVariableTag(Dictionary<string, string> ValuePair, String TagName)
            {
                // Create the root element, in this example <data> 
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("data");
                doc.AppendChild(root);

                // Add a variable tag element
                XmlElement variables = doc.CreateElement(TagName);
                root.AppendChild(variables);

                // Build the list of preferences and connection parameters
                foreach (KeyValuePair<string, string> parameter in ValuePair)
                {
                    // CreateElement sits outside the try, so a key that is not a valid XML name
                    // throws to the caller instead of being caught below.
                    XmlElement preference = doc.CreateElement(parameter.Key.ToString());

                    try
                    {

                        preference.InnerText = parameter.Value.ToString();
                        variables.AppendChild(preference);

                    }
                    catch (Exception e)
                    {
                        // A failure while setting the text, such as a null Value, returns the
                        // exception text instead of XML. Init would then send that text as its
                        // parameters.
                        return e.ToString();
                    }
                }

                return doc.OuterXml;
            }


            // these enumerators are from different parts of the example dlls

            // next
            public enum PrivacyValues : short
            {

                /// <summary>
                /// The short base type matches the short parameter of NSASetPrivacy.
                /// </summary>
                OFF = 0,
                ON = 1,
                NOT_SET = 2,
            }


            // core
            public enum LicenseType : int
            {

                /// <summary>
                /// The Description texts are what ToStringEnums returns. No member has the value 1,
                /// so a raw 1 prints as a number.
                /// </summary>
                [Description("Unknown")]
                LTYPE_UNKNOWN = 0,

                [Description("Trial")]
                LTYPE_TRIAL = 2,

                /// <summary>
                /// The misspelled member name is used as it stands by IsPermanent; renaming it
                /// means updating that method too.
                /// </summary>
                [Description("Permanent Node-Locked")]
                LTYPE_PERMANANT_NODE_LOCKED = 3,

                [Description("Permanent Concurrent")]
                LTYPE_PERMANENT_CONCURRENT = 4,

                [Description("Subscription Node-Locked")]
                LTYPE_SUBSCRIPTION_NODE_LOCKED = 5,

                [Description("Subscription Concurrent")]
                LTYPE_SUBSCRIPTION_CONCURRENT = 6,

                [Description("Network (Daemon) Permanent")]
                LTYPE_NETWORK_PERMANENT = 7,

                [Description("Network (Daemon) Subscription")]
                LTYPE_NETWORK_SUBSCRIPTION = 8,

                [Description("Network (Daemon) Long-Term Checkout")]
                LTYPE_NETWORK_LTCO = 9,

                [Description("Network (Daemon) OEM")]
                LTYPE_NETWORK_OEM = 10,

                [Description("Account Permanent Node-Locked")]
                LTYPE_ACCOUNT_PERMANENT_NODE_LOCKED = 11,

                [Description("Account Subscription Node-Locked")]
                LTYPE_ACCOUNT_SUBSCRIPTION_NODE_LOCKED = 12,

                [Description("Account Permanent Concurrent")]
                LTYPE_ACCOUNT_PERMANENT_CONCURRENT = 13,

                [Description("Account Subscription Concurrent")]
                LTYPE_ACCOUNT_SUBSCRIPTION_CONCURRENT = 14,

                [Description("Long-Term Checkout Node-Locked")]
                LTYPE_LTCO_NODE_LOCKED = 15,

                [Description("Long-Term Checkout Concurrent")]
                LTYPE_LTCO_CONCURRENT = 16,

                [Description("Account Long-Term Checkout Node-Locked")]
                LTYPE_ACCOUNT_LTCO_NODE_LOCKED = 17,

                [Description("Account Long-Term Checkout Concurrent")]
                LTYPE_ACCOUNT_LTCO_CONCURRENT = 18,

                [Description("Reserved")]
                LTYPE_RESERVED = 19,
            }


            // core
            public enum ActivationType : int
            {

                /// <summary>
                /// Numbering of the activation type that NSLGetLicenseInfo reports alongside the
                /// license type.
                /// </summary>
                [Description("Unknown")]
                ATYPE_UNKNOWN = 0,

                [Description("Online")]
                ATYPE_ONLINE = 1,

                [Description("Offline")]
                ATYPE_OFFLINE = 2,

                [Description("Network (Daemon)")]
                ATYPE_NETWORK = 3,

                [Description("Reserved")]
                ATYPE_RESERVED = 4,
            }


            // core
            public enum LicenseStatus : int
            {

                /// <summary>
                /// Positive and zero values let Retry set the license; negative values make it
                /// stop.
                /// </summary>
                [Description("NetworkMaster")]
                PROD_NETWORK_MASTER = 16,

                [Description("ActivatedNetworkLTCO")]
                PROD_NETWORK_LTCO = 15,

                [Description("ActivatedNetwork")]
                PROD_NETWORK = 14,

                [Description("ActivatedConcurrent")]
                PROD_CONCURRENT = 3,

                [Description("InTrial")]
                PROD_INTRIAL = 2,

                /// <summary>
                /// The one status Retry accepts without adding a message to CheckoutErrors.
                /// </summary>
                [Description("Authorized")]
                PROD_AUTHORIZED = 1,

                [Description("Undetermined")]
                PROD_UNDETERMINED = 0,

                [Description("Product has expired")]
                PROD_PRODEXPIRED = -1,

                [Description("Backtime Counter Tripped")]
                PROD_BTCOUNTER = -2,

                [Description("Feature not Authorised")]
                PROD_FAETURESWICHEDOFF = -3,

                [Description("Feature/Product not Found")]
                PROD_PRODFEATNOTFOUND = -4,

                [Description("License doesn't verify")]
                PROD_LICENSE_DOESNT_VERIFY = -5,

                [Description("Returned license to server")]
                PROD_RETURNED_LICENSE = -6,

                [Description("Date set back too far")]
                PROD_DATE_SET_BACK_TOO_FAR = -7,

                [Description("Product in Invalid State")]
                PROD_INVALID_STATE = -8,

                /// <summary>
                /// The network and seat codes from -50 down to -201 are negative as well, so the
                /// timer's check reacquires the license whenever one is reported.
                /// </summary>
                [Description("No Available Licenses")]
                PROD_NO_LICENSES = -50,

                [Description("Daemon Failed to Verify")]
                PROD_DAEMON_VERIFY_FAILURE = -51,

                [Description("Daemon System ID Failure")]
                PROD_DAEMON_SYSTEMID_FAILURE = -52,

                [Description("Product is InActive")]
                PROD_PRODINACTIVE = -110,

                [Description("Invalid Trial Period")]
                PROD_INVALIDTRIAL = -111,

                [Description("ComputerID has already been activated")]
                PROD_COMPUTERIDALREADYACTIVE = -112,

                [Description("Trial Expired")]
                PROD_EXPIRED = -113,

                [Description("LicenseCode is inactive")]
                PROD_LCINACTIVE = -114,

                [Description("Number of Allowed Activations Exceeded")]
                PROD_NOT_AUTHORIZED = -115,

                [Description("Subscription Expired")]
                PROD_SUBSCRIPTION_EXPIRED = -116,

                [Description("Duplicate Device ID")]
                PROD_DUPLICATE_DEVICE = -117,

                [Description("Too Many Heartbeats Missed (Network)")]
                PROD_MISSED_HEARTBEATS = -200,

                [Description("Seat Revoked By Daemon")]
                PROD_SEAT_REVOKED = -201,
            }


            // core
            public enum FEATSTATUS : int
            {
                FEATSTATUS_EXPIRED = -5,
                FEATSTATUS_UNAUTH = -4,
                FEATSTATUS_DENIED = -3,
                FEATSTATUS_UNKNOWN = -2,
                FEATSTATUS_ERROR = -1,
                FEATSTATUS_UNSET = 0,
                /// <summary>
                /// 1 is the only status Checkout accepts; every other value, including 0, throws.
                /// </summary>
                FEATSTATUS_AUTH = 1,
            }


            // core
            public enum POOLSTATUS : int
            {
                POOLSTATUS_EXPIRED = -5,
                POOLSTATUS_UNAUTH = -4,
                POOLSTATUS_DENIED = -3,
                POOLSTATUS_UNKNOWN = -2,
                POOLSTATUS_ERROR = -1,
                POOLSTATUS_UNSET = 0,
                /// <summary>
                /// Same numbering as FEATSTATUS, used for the states written by the pool wrappers.
                /// </summary>
                POOLSTATUS_AUTH = 1,
            }


            // non-wrapper extension
            public uint CalculateSecurityOffSet(uint SecurityRandom, uint X, uint Y, uint Z)
            {
                // Uses unchecked uint arithmetic, so the product wraps on overflow. Z must be
                // nonzero to avoid DivideByZeroException, which the all-nonzero check in Init
                // ensures. Example: X=100, Y=7, Z=13, random 5 gives 100 + (35 % 13) = 100 + 9 =
                // 109.
                return X + ((SecurityRandom * Y) % Z);
            }

        }
    }
}
