/*
 * Tests the native hosts-file cleaner by pointing SystemRoot at a temporary directory and calling
 * the library's export with a null-terminated list of ANSI domain names. The first test expects
 * names to match without regard to case, with tabs and trailing comments allowed, while
 * commented-out lines and longer names stay. The second test expects a nonzero result and an
 * unchanged count when the hosts file is missing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

// Calls the CMake-built HFCLib the way confirmationWindow.xaml.cs does
public class HFCLibTests
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 8)]
    private struct Adobe_HFCLib_CleanUpInfo
    {
        public int numOfEntriesRemoved;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int Adobe_HFCLib_CleanHostFileForDomains(IntPtr[] cleanupURL, ref Adobe_HFCLib_CleanUpInfo cleanupInfo);

    // .NET's own environment block does not reach the native getenv on Linux
    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    private static int Clean(string systemRoot, ref Adobe_HFCLib_CleanUpInfo info)
    {
        setenv("SystemRoot", systemRoot, 1);
        // The path climbs five levels from the test output directory to reach the build folder.
        IntPtr library = NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "../../../../../build/libHFCLib.so"));
        var clean = Marshal.GetDelegateForFunctionPointer<Adobe_HFCLib_CleanHostFileForDomains>(
            NativeLibrary.GetExport(library, "Adobe_HFCLib_CleanHostFileForDomains"));
        IntPtr[] domainList =
        {
            Marshal.StringToHGlobalAnsi("lm.licensing.example"),
            Marshal.StringToHGlobalAnsi("na2m-stg2.licensing.example"),
            Marshal.StringToHGlobalAnsi("lmlicenses.wip4.licensing.example"),
            IntPtr.Zero
        };
        int result = clean(domainList, ref info);
        // Only the three allocated strings are freed; the final IntPtr.Zero only ends the list.
        for (int i = 0; i < 3; i++)
            Marshal.FreeHGlobal(domainList[i]);
        return result;
    }

    [Fact]
    public void RemovesOnlyEntriesMappingListedNames()
    {
        string systemRoot = Directory.CreateTempSubdirectory().FullName;
        // The hosts file is placed under SystemRoot, which setenv has just set for the library.
        string etc = Directory.CreateDirectory(Path.Combine(systemRoot, "System32/drivers/etc")).FullName;
        string hosts = Path.Combine(etc, "hosts");
        File.WriteAllText(hosts,
            "127.0.0.1 localhost\r\n" +
            "127.0.0.1 LM.Licensing.Example\r\n" +
            "0.0.0.0\tna2m-stg2.licensing.example # blocked\n" +
            "# 127.0.0.1 lm.licensing.example\r\n" +
            "127.0.0.1 xlm.licensing.example.net\n");
        // Starting at -1 shows whether the library wrote the count at all.
        var info = new Adobe_HFCLib_CleanUpInfo { numOfEntriesRemoved = -1 };

        Assert.Equal(0, Clean(systemRoot, ref info));

        Assert.Equal(2, info.numOfEntriesRemoved);
        Assert.Equal(
            "127.0.0.1 localhost\r\n" +
            "# 127.0.0.1 lm.licensing.example\r\n" +
            "127.0.0.1 xlm.licensing.example.net\n",
            File.ReadAllText(hosts));
    }

    [Fact]
    public void FailsWithoutHostsFile()
    {
        var info = new Adobe_HFCLib_CleanUpInfo { numOfEntriesRemoved = -1 };

        Assert.NotEqual(0, Clean(Directory.CreateTempSubdirectory().FullName, ref info));

        // A failed call leaves the struct as it was passed in.
        Assert.Equal(-1, info.numOfEntriesRemoved);
    }
}
