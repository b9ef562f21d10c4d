/*
 * Confirmation dialog that performs the repair when the user answers yes. The yes handler first
 * checks, for each of three bundled DLLs, that WinVerifyTrust accepts the file's signature,
 * reading the signer certificate's name through the WTHelper functions, and that this name
 * contains one of two accepted publisher strings. The first failure shows an error box and stops.
 * Otherwise it loads the cleanup DLL, passes its exported function a zero-terminated array of ANSI
 * domain strings, broadcasts a notification through a second DLL, and shows the completion window
 * with the number of removed entries. The no button closes every window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Runtime.InteropServices;

using System.IO;
using HostFileFixTool.Resources;

namespace HostFileFix
{
    /// <summary>
    /// Interaction logic for confirmationWindow.xaml
    /// </summary>

    public partial class ConfirmationWindow : Window
    {
        /**
    * Use the following struct to store the return values back from the C++ dll
    */
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 8)]
        public struct Adobe_HFCLib_CleanUpInfo
        {
            /// <summary>
            /// Filled in by the native cleanup call through its ref parameter; the caller seeds it
            /// with -1, so -1 in the completion text means the native call did not set it, for
            /// example because the DLL did not load.
            /// </summary>
            public int numOfEntriesRemoved;
        }

        /**
          * C++ entry point called from c#
          */
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int Adobe_HFCLib_CleanHostFileForDomains
                             (
                                IntPtr[] cleanupURL,
                                ref Adobe_HFCLib_CleanUpInfo cleanupInfo
                             );

        /// <summary>
        /// Delegate for the parameterless export of the notification DLL; it has no
        /// UnmanagedFunctionPointer attribute, so the marshaller uses the platform default calling
        /// convention (stdcall on x86) and reads the return as a 4-byte Win32 BOOL.
        /// </summary>
        private delegate bool Adobe_VulcanLib_BroadcastEvent();

        private delegate bool getInstance(IntPtr IVulcanDispatcher);

        /// <summary>
        /// Values matching the WinTrust constants of the Windows SDK; GetCANameChain uses the UI,
        /// revocation, file-choice, state-action, UI-context and SAFER flags from this set.
        /// </summary>
        private const Int32 SGNR_TYPE_TIMESTAMP = 16;
        private const Int32 WTD_UI_NONE = 2;
        private const Int32 WTD_CHOICE_FILE = 1;
        private const Int32 WTD_REVOKE_NONE = 0;
        private const Int32 WTD_REVOKE_WHOLECHAIN = 1;
        private const Int32 WTD_STATEACTION_IGNORE = 0x00000000;
        private const Int32 WTD_STATEACTION_VERIFY = 0x00000001;
        private const Int32 WTD_STATEACTION_CLOSE = 0x00000002;
        private const Int32 WTD_REVOCATION_CHECK_NONE = 0x00000010;
        private const Int32 WTD_REVOCATION_CHECK_CHAIN = 0x00000040;
        private const Int32 WTD_UICONTEXT_EXECUTE = 0;
        private const Int32 WSS_VERIFY_SPECIFIC = 1;
        private const Int32 WSS_GET_SECONDARY_SIG_COUNT = 2;
        private const Int32 WTD_SAFER_FLAG = 0x00000100;

        public ConfirmationWindow()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Loads the notification DLL from the Resources folder, calls its broadcastHFVulcanEvent
        /// export and returns that call's result; send_ret starts true and only a completed call
        /// overwrites it, so a failed load or a caught exception also returns true.
        /// </summary>
        private bool sendVulcanMessage()
        {

            bool send_ret = true;
            Logger l_Logger = new Logger();

            // Adds Resources to the DLL search path, so the bare name given to LoadLibrary, and
            // the DLLs the wrapper loads for itself, are found there.
            NativeMethods.SetDllDirectory(@"Resources\\");
            // Get a handle to the DLL module.
            IntPtr hVulcanWrapDLL = NativeMethods.LoadLibrary("VulcanWrapperHF.DLL");
            // Load the library if found

            try
            {
                if (hVulcanWrapDLL != IntPtr.Zero)
                {
                    l_Logger.LogMessage("' Info ::'", "Adobe Host File Fix Tool:  VulcanWrapper Dll Loaded Successfully");

                    // Find DLL entry point using GetProcAddress -- VulcanWrapper
                    IntPtr VulcanBroadcastProcAddress = NativeMethods.GetProcAddress(hVulcanWrapDLL, "broadcastHFVulcanEvent");
                    // When the export is missing, GetProcAddress returns zero and
                    // GetDelegateForFunctionPointer throws; the catch below logs it and send_ret
                    // stays true.
                    Adobe_VulcanLib_BroadcastEvent pVulcanBroadcastProcAddress = (Adobe_VulcanLib_BroadcastEvent)
                                                                                 System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(VulcanBroadcastProcAddress, typeof(Adobe_VulcanLib_BroadcastEvent));

                    send_ret = pVulcanBroadcastProcAddress();
                    l_Logger.LogMessage("' Info ::'", "Adobe Host File Fix Tool:  Vulcan Message sent Successfully");
                }
                else
                {
                    // Set error
                    l_Logger.LogMessage("' Error ::'", "Adobe Host File Fix Tool:  VulcanWrapper Dll Not Found");
                }
            }
            catch (System.Exception e)
            {
                l_Logger.LogMessage("{0} Exception caught.", e.ToString());
            }
            finally
            {
                // Unloads the module on every path, so the delegate obtained above must not be
                // called after this point.
                NativeMethods.FreeLibrary(hVulcanWrapDLL);
            }
            return send_ret;
        }

        /// <summary>
        /// Returns true when the certificate name contains either accepted string; since the
        /// shorter string is a prefix of the longer one, any name holding the longer one also holds
        /// the shorter, and an empty name always fails.
        /// </summary>
        private Boolean VerifyAdobeChainCertificate(ref StringBuilder inCANameChain)
        {
            bool ret = false;
            String  legalstr1 = "adobe systems inc";
            String legalstr2 = "adobe systems incorporated";
            // Lower-casing first lets the case-sensitive Contains checks below match a name in any
            // letter case.
            String nameStr = inCANameChain.ToString().ToLower();

            char[] charsToTrim = { ' ', '.' };
            // trim the strings containing " " or '.'
            nameStr.Trim(charsToTrim);

            // note string comparison is case specific
            if (nameStr.Contains(legalstr2) || nameStr.Contains(legalstr1))
                ret = true;

            return ret;
        }


        /// <summary>
        /// Writes the certificate's name into outCANameStr through CertGetNameString, with 4 as the
        /// name type and a 1024-character buffer, and echoes it to the console when the call
        /// returns nonzero; it returns true in every case, so callers test the builder's length
        /// instead.
        /// </summary>
        private bool GetCertificateCommonName(IntPtr certificateContext, ref StringBuilder outCANameStr)
        {
            // The marshaller sizes the native buffer from the builder's capacity, so that capacity
            // must cover the 1024 characters promised to CertGetNameString.
            outCANameStr.EnsureCapacity(1024);
            uint bufSize = NativeMethods.CertGetNameString(certificateContext, 4, 0, IntPtr.Zero, outCANameStr, 1024);
            if (bufSize != 0)
            {
                Console.WriteLine("{0}", outCANameStr);
            }
            return true;
        }

        /// <summary>
        /// Managed mirror of the native WINTRUST_DATA; field order and sizes must match the native
        /// layout, and cbStruct is set from Marshal.SizeOf so the native side can tell which struct
        /// version it received.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct WINTRUST_DATA
        {
            internal Int32 cbStruct;
            internal IntPtr pPolicyCallbackData;
            internal IntPtr pSIPClientData;
            internal Int32 dwUIChoice;
            internal Int32 fdwRevocationChecks;
            internal Int32 dwUnionChoice;
            internal IntPtr pFile;
            internal Int32 dwStateAction;
            internal IntPtr hWVTStateData;
            internal IntPtr pwszURLReference;
            internal Int32 dwProvFlags;
            internal Int32 dwUIContext;
            internal IntPtr pSignatureSettings;
        }

        /// <summary>
        /// Names the file to verify by path only; hFile and pgKnownSubject are left zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct WINTRUST_FILE_INFO
        {
            internal Int32 cbStruct;
            internal IntPtr pcwszFilePath;
            internal IntPtr hFile;
            internal IntPtr pgKnownSubject;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct WINTRUST_SIGNATURE_SETTINGS
        {
            internal Int32 cbStruct;
            internal Int32 dwIndex;
            internal Int32 dwFlags;
            internal Int32 cSecondarySigs;
            internal Int32 dwVerifiedSigIndex;
            internal IntPtr pCryptoPolicy;
        }

        /// <summary>
        /// Copy of the provider data that the code reads only for csSigners, so every field before
        /// it must line up with the native layout for that count to be right.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct CRYPT_PROVIDER_DATA
        {
            internal Int32 cbStruct;
            internal IntPtr pWintrustData;
            internal Boolean fOpenedFile;
            internal IntPtr hWndParent;
            internal IntPtr pgActionID;
            internal IntPtr hProv;
            internal Int32 dwError;
            internal Int32 dwRegSecuritySettings;
            internal Int32 dwRegPolicySettings;
            internal IntPtr psPfns;
            internal Int32 cdwTrustStepErrors;
            internal IntPtr padwTrustStepErrors;
            internal Int32 chStores;
            internal IntPtr pahStores;
            internal Int32 dwEncoding;
            internal IntPtr hMsg;
            internal Int32 csSigners;
            internal IntPtr pasSigners;
            internal Int32 csProvPrivData;
            internal IntPtr pasProvPrivData;
            internal Int32 dwSubjectChoice;
            internal IntPtr pPDSip;
            internal IntPtr pszUsageOID;
            internal Boolean fRecallWithState;
            internal System.Runtime.InteropServices.ComTypes.FILETIME sftSystemTime;
            internal IntPtr pszCTLSignerUsageOID;
            internal Int32 dwProvFlags;
            internal Int32 dwFinalError;
            internal IntPtr pRequestUsage;
            internal Int32 dwTrustPubSettings;
            internal Int32 dwUIStateFlags;
        }

        /// <summary>
        /// Per-signer record; psSigner points to the CMSG_SIGNER_INFO read in the signer loop.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct CRYPT_PROVIDER_SGNR
        {
            internal Int32 cbStruct;
            internal System.Runtime.InteropServices.ComTypes.FILETIME sftVerifyAsOf;
            internal Int32 csCertChain;
            internal IntPtr pasCertChain;
            internal Int32 dwSignerType;
            internal IntPtr psSigner;
            internal Int32 dwError;
            internal Int32 csCounterSigners;
            internal IntPtr pasCounterSigners;
            internal IntPtr pChainContext;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct CRYPT_ALGORITHM_IDENTIFIER
        {
            internal IntPtr pszObjId;
            internal CRYPT_INTEGER_BLOB Parameters;
        } 

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct CRYPT_INTEGER_BLOB
        {
            internal Int32 cbData;
            internal IntPtr pbData;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct CRYPT_ATTRIBUTES
        {
            internal Int32 cAttr;
            internal IntPtr rgAttr;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct CMSG_SIGNER_INFO
        {
            internal Int32 dwVersion;
            internal CRYPT_INTEGER_BLOB Issuer;
            internal CRYPT_INTEGER_BLOB SerialNumber;
            internal CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
            internal CRYPT_ALGORITHM_IDENTIFIER HashEncryptionAlgorithm;
            internal CRYPT_INTEGER_BLOB EncryptedHash;
            internal CRYPT_ATTRIBUTES AuthAttrs;
            internal CRYPT_ATTRIBUTES UnauthAttrs;
        }  

        /// <summary>
        /// Of this record, only pCert, the certificate context handed to CertGetNameString, is
        /// read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        struct CRYPT_PROVIDER_CERT
        {
            internal Int32 cbStruct;
            internal IntPtr pCert;
            internal Boolean fCommercial;
            internal Boolean fTrustedRoot;
            internal Boolean fSelfSigned;
            internal Boolean fTestCert;
            internal Int32 dwRevokedReason;
            internal Int32 dwConfidence;
            internal Int32 dwError;
            internal IntPtr pTrustListContext;
            internal Boolean fTrustListSignerCert;
            internal IntPtr pCtlContext;
            internal Int32 dwCtlError;
            internal Boolean fIsCyclic;
            internal IntPtr pChainElement;
        } 

        /// <summary>
        /// Runs WinVerifyTrust on the file with the generic verify action, no UI and no revocation
        /// checks, and on success walks the signer records of the verification state, storing the
        /// certificate name found for each signer in outCANameChain. When several signers give a
        /// name the last one wins; on any failure outCANameChain is left as the caller passed it.
        /// </summary>
        private void GetCANameChain(ref string inFilePath, ref StringBuilder outCANameChain)
        {
            WINTRUST_FILE_INFO FileInfo;
            IntPtr nullptr = IntPtr.Zero;

            // setup the WINTRUST_FILE_INFO struct
            FileInfo = new WINTRUST_FILE_INFO();
            FileInfo.cbStruct = (int)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
            // StringToHGlobalAuto copies the path in the platform default character set, Unicode
            // on current Windows, which matches the wide-string path field.
            FileInfo.pcwszFilePath = Marshal.StringToHGlobalAuto(inFilePath);
            FileInfo.hFile = nullptr;
            FileInfo.pgKnownSubject = nullptr;
            IntPtr pFileInfo = Marshal.AllocHGlobal(FileInfo.cbStruct);
            // WINTRUST_DATA holds a pointer to this struct, not the struct itself, so it is copied
            // into its own unmanaged block.
            Marshal.StructureToPtr(FileInfo, pFileInfo, false);   

            // setup the GUID struct (WINTRUST_ACTION_GENERIC_VERIFY_V2)
            Guid guid = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");
            // ToByteArray gives the bytes in the native GUID field layout, so copying them yields
            // the GUID structure WinVerifyTrust expects.
            byte[] actionGuidBytes = guid.ToByteArray();

            // setup the WintrustData struct
            WINTRUST_DATA WintrustData;
            WintrustData = new WINTRUST_DATA();
            WintrustData.cbStruct = Marshal.SizeOf(typeof(WINTRUST_DATA));
            WintrustData.pPolicyCallbackData = nullptr;
            WintrustData.pSIPClientData = nullptr;
            WintrustData.dwUIChoice = WTD_UI_NONE;
            WintrustData.fdwRevocationChecks = WTD_REVOKE_NONE;
            WintrustData.dwUnionChoice = WTD_CHOICE_FILE;
            // The VERIFY action keeps the verification state open and returns its handle in
            // hWVTStateData; the signer walk needs it, and the CLOSE call further down releases
            // it.
            WintrustData.dwStateAction = WTD_STATEACTION_VERIFY;
            WintrustData.hWVTStateData = nullptr;
            WintrustData.pwszURLReference = nullptr;
            WintrustData.dwProvFlags = WTD_SAFER_FLAG;
            WintrustData.dwUIContext = WTD_UICONTEXT_EXECUTE;
            WintrustData.pFile = pFileInfo;
            WintrustData.dwUIChoice = WTD_UI_NONE;

            // WinVerifyTrust reads and updates this unmanaged copy, which is why the struct is
            // read back from it after the call instead of using the local variable.
            IntPtr pWintrustData = System.Runtime.InteropServices.Marshal.AllocHGlobal(WintrustData.cbStruct);
            Marshal.StructureToPtr(WintrustData, pWintrustData, false);

            IntPtr pGuidActionWVT = Marshal.AllocHGlobal(actionGuidBytes.Length);
            Marshal.Copy(actionGuidBytes, 0, pGuidActionWVT, actionGuidBytes.Length);

            // see if we can verify the trust on the file
            Int32 status = NativeMethods.WinVerifyTrust(nullptr, pGuidActionWVT, pWintrustData);
            // Zero means the signature was accepted under the generic verify policy; any other
            // status, for an unsigned, untrusted or missing file, skips the walk.
            if (status == 0)
            {
                // Get the state data from WinVerifyTrust
                WintrustData = (WINTRUST_DATA)Marshal.PtrToStructure(pWintrustData, typeof(WINTRUST_DATA));
                // Get the provider data from state data
                IntPtr pProvData = NativeMethods.WTHelperProvDataFromStateData(WintrustData.hWVTStateData);
                if (pProvData != nullptr)
                {
                    CRYPT_PROVIDER_DATA data = (CRYPT_PROVIDER_DATA)Marshal.PtrToStructure(pProvData, typeof(CRYPT_PROVIDER_DATA));

                    // Iterate through signers
                    int numSigners = data.csSigners;
                    // csSigners counts the primary signers; for a file with one signature the loop
                    // runs once, with i = 0.
                    for (int i = 0; i < numSigners; i++)
                    {
                        // Get signer
                        IntPtr pSigner = NativeMethods.WTHelperGetProvSignerFromChain(pProvData, i, false, 0);
                        CRYPT_PROVIDER_SGNR Signer = (CRYPT_PROVIDER_SGNR)Marshal.PtrToStructure(pSigner, typeof(CRYPT_PROVIDER_SGNR));
                        IntPtr pSigInfo = Signer.psSigner;
                        CMSG_SIGNER_INFO sigInfo = (CMSG_SIGNER_INFO)Marshal.PtrToStructure(pSigInfo, typeof(CMSG_SIGNER_INFO));

                        IntPtr pCert = NativeMethods.WTHelperGetProvCertFromChain(pSigner, i);
                        if (pCert != nullptr)
                        {
                            CRYPT_PROVIDER_CERT cert = (CRYPT_PROVIDER_CERT)Marshal.PtrToStructure(pCert, typeof(CRYPT_PROVIDER_CERT));

                            StringBuilder caNameStr = new StringBuilder();
                            GetCertificateCommonName(cert.pCert, ref caNameStr);
                            // Only a non-empty name replaces the output, so a signer without a
                            // readable name does not erase a name found for an earlier one.
                            if (caNameStr.Length > 0)
                            {
                                // The caller's reference is pointed at the new builder instead of
                                // having text appended, so the caller ends up with exactly one
                                // name.
                                outCANameChain = caNameStr;
                            }
                        }

                    }

                    // Cleanup
                    // WINTRUST_ACTION_GENERIC_VERIFY_V2
                    WintrustData.dwStateAction = WTD_STATEACTION_CLOSE;
                    // CLOSE has to be written into the unmanaged copy, because WinVerifyTrust
                    // reads pWintrustData and not the local struct; this call releases the state
                    // opened by the VERIFY call.
                    Marshal.StructureToPtr(WintrustData, pWintrustData, false);
                    NativeMethods.WinVerifyTrust(nullptr, pGuidActionWVT, pWintrustData);
                }
            }
        }

        /// <summary>
        /// Reports whether any signer name was obtained; false covers unsigned, untrusted or
        /// missing files and certificates whose name came back empty.
        /// </summary>
        private bool GetFileDSCANameChain(ref string inFilePath, ref StringBuilder outCANameChain)
        {
            GetCANameChain(ref inFilePath, ref outCANameChain);

            if (outCANameChain.Length > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Shows the resource error text with the resource title and, when the box returns OK,
        /// closes every window.
        /// </summary>
        private void showAppCorruptError()
        {
            String s1 = Resource1.AppCorruptError;
            String s2 = Resource1.Error;
            MessageBoxResult result = MessageBox.Show(s1, s2);
            if (result == MessageBoxResult.OK)
            {
                Application thisApp = new Application();
                thisApp.closeApplication();
            }
        }

        /// <summary>
        /// All three DLLs must pass both the signature check and the name check before any of them
        /// is loaded; the first failure logs the path and the reason, shows the error box and
        /// returns without running the cleanup.
        /// </summary>
        private void yesButtonClick(object sender, RoutedEventArgs e)
        {
            Logger l_Logger = new Logger();
            // List you files here. Structure is {"path_1","path_2",...."path_N"}
            string[] dllList = {"Resources\\\\HFCLib.DLL",
                               "Resources\\\\VulcanWrapperHF.DLL",
                               "Resources\\\\VulcanMessage5.DLL"
                               };
            // For each file
            for (int i = 0; i < dllList.Length; i++ )
            {
                // Get the current file name
                string dllPath = dllList[i];
                // A fresh builder for each file, so a name found for one DLL can never satisfy the
                // check of the next.
                StringBuilder caNameChain = new StringBuilder();

                // file verification.
                /*Get the certificate details of DLLs*/
                if (!GetFileDSCANameChain(ref dllPath, ref caNameChain))
                {
                    {
                        l_Logger.LogMessage("Error ::", dllPath);
                        l_Logger.LogMessage("Error ::", "DLL Signing Check: DLL Signing certificate not present!");
                    }
                    showAppCorruptError();
                    // Returning here ends the handler after the windows are asked to close, so no
                    // further file is checked and no DLL is loaded.
                    return;
                }

                if (!VerifyAdobeChainCertificate(ref caNameChain))
                {
                    {
                        l_Logger.LogMessage("Error ::", dllPath);
                        l_Logger.LogMessage("Error ::", "DLL Signing verification: Signing certificate didnt match to Adobe certificate!");
                    }
                    showAppCorruptError();
                    return;
                }
            }

			// Get a handle to the DLL module.
			IntPtr hLibrary = NativeMethods.LoadLibrary(@"Resources\\HFCLib.DLL");
            Adobe_HFCLib_CleanUpInfo outCleanupInfo;

            // Seeded with -1 so the completion text shows -1 when the cleanup function is not
            // called; the struct must also be definitely assigned before it can be passed by ref.
            outCleanupInfo.numOfEntriesRemoved = -1;

            // Load the library if found
            try
            {
				// When the load fails, only the finally block runs and the handler still goes on
				// to the completion window with the count of -1.
				if (hLibrary != IntPtr.Zero)
				{
					l_Logger.LogMessage("' Info ::'", "Adobe Host File Fix Tool:  Dll Loaded Successfully");

					// Find DLL entry point using GetProcAddress
					IntPtr fnAdobeHFCLibCleanHostFileForDomains = NativeMethods.GetProcAddress(hLibrary, "Adobe_HFCLib_CleanHostFileForDomains");
					Adobe_HFCLib_CleanHostFileForDomains pAdobeHFCLibCleanHostFileForDomains = (Adobe_HFCLib_CleanHostFileForDomains)
                                                                                               System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(fnAdobeHFCLibCleanHostFileForDomains, typeof(Adobe_HFCLib_CleanHostFileForDomains));

					// ACTUAL ACTION INTERFACING with DLL
                    IntPtr[] domainList = new IntPtr[]
                    {
                        Marshal.StringToHGlobalAnsi("lm.licensing.example"),
                        Marshal.StringToHGlobalAnsi("na2m-stg2.licensing.example"),
                        Marshal.StringToHGlobalAnsi("lmlicenses.wip4.licensing.example"),
                        IntPtr.Zero
                    };
					// The native side gets an array of pointers to ANSI strings whose end is
					// marked by the trailing IntPtr.Zero; the removed count comes back in
					// outCleanupInfo, while the return code is only logged.
					int value = pAdobeHFCLibCleanHostFileForDomains(domainList, ref outCleanupInfo);
					// The notification is sent whatever the cleanup returned, and its own result
					// is discarded.
					sendVulcanMessage();
					l_Logger.LogMessage("' Info Adobe Host File Fix tool completed with result ::'", value.ToString());
                    // Frees the three strings allocated for the call; the zero terminator was
                    // never allocated and is not freed.
                    Marshal.FreeHGlobal(domainList[0]);
                    Marshal.FreeHGlobal(domainList[1]);
                    Marshal.FreeHGlobal(domainList[2]);
				}
			}
			catch (System.Exception ex)
			{
				l_Logger.LogMessage("{0} Exception caught.", ex.ToString());
			}
			finally
			{
                // Unloads the cleanup DLL on every path, after the delegate's last use.
                NativeMethods.FreeLibrary(hLibrary);
			}

			// close the confirmation window
			Close();

			// collect the number of entries removed and show it on the other window

			// getting the completion string from the resource string file
			String stringToDisplay = Resource1.Completion;

			// prefixing the string with the number of entries removed
			String outString = string.Format("{0}{1}", outCleanupInfo.numOfEntriesRemoved, stringToDisplay);

			// create the next window after an OK
			CompletionWindow completedWindow = new CompletionWindow();

			// put the string in the textblock in that window
			completedWindow.textBlock.SetValue(TextBlock.TextProperty, outString);
			// ShowDialog blocks this handler until the completion window closes. The text shown is
			// the count followed directly by the resource string: a count of 2 and a string of "
			// entries removed" give "2 entries removed".
			completedWindow.ShowDialog();
        }

        /// <summary>
        /// Closes this dialog and then every remaining window, the hidden main window included,
        /// without running the cleanup.
        /// </summary>
        private void noButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
            Application thisApp = new Application();
            thisApp.closeApplication();
        }
    }

    /// <summary>
    /// P/Invoke declarations for kernel32 module loading, WinTrust verification and crypt32 name
    /// lookup. With no CharSet given they bind to the ANSI entry points, such as LoadLibraryA and
    /// CertGetNameStringA, so strings and the name buffer are marshalled as ANSI.
    /// </summary>
    internal static class NativeMethods
    {
        // Use P/Invoke to load DLL
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);
        // Link to function
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);
        // Free library
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);
        //SetDLLDirectory
        [DllImport("kernel32.dll")]
        public static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// Returns zero when the file is trusted; GetCANameChain calls it a second time with the
        /// CLOSE state action to free the verification state.
        /// </summary>
        [DllImport("wintrust.dll")]
        public static extern Int32 WinVerifyTrust(IntPtr hWind, IntPtr pgActionID, IntPtr pWVTData);

        /// <summary>
        /// Turns the state handle returned by a VERIFY call into a pointer to the provider data
        /// read by GetCANameChain.
        /// </summary>
        [DllImport("wintrust.dll")]
        public static extern IntPtr WTHelperProvDataFromStateData(IntPtr hStateData);

        /// <summary>
        /// Returns the signer record at idxSigner; passing false for fCounterSigner selects a
        /// primary signer rather than a counter-signer.
        /// </summary>
        [DllImport("wintrust.dll")]
        public static extern IntPtr WTHelperGetProvSignerFromChain(IntPtr pProvData, Int32 idxSigner, Boolean fCounterSigner, Int32 idxCounterSigner);


        [DllImport("wintrust.dll")]
        public static extern IntPtr WTHelperGetProvCertFromChain(IntPtr pSgnr, Int32 idxCert);

        /// <summary>
        /// cch is the buffer size in characters and must not exceed the StringBuilder's capacity.
        /// </summary>
        [DllImport("crypt32.dll")]
        public static extern UInt32 CertGetNameString(IntPtr CertContext, UInt32 lType, UInt32 lFlags, IntPtr pTypeParameter, StringBuilder str, UInt32 cch);


    }
}
