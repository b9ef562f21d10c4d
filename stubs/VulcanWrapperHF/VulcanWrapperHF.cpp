// Stand-in for VulcanWrapperHF.DLL, the wrapper around Adobe's Vulcan messaging that tells running
// Adobe applications that the hosts file was repaired. That messaging can't be had here, so this
// only lets the tool's call run: it tells no application and reports success.

// Returns a Win32 BOOL (a 4-byte int): TRUE
extern "C" int broadcastHFVulcanEvent()
{
    return 1;
}
