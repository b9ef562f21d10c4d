#pragma once

// Filled in by Adobe_HFCLib_CleanHostFileForDomains for the caller
struct Adobe_HFCLib_CleanUpInfo
{
    int numOfEntriesRemoved;
};

// Removes from the hosts file every entry that maps one of the host names in cleanupURL,
// a list ended by a null pointer. Returns 0 on success, else a non-zero error code.
extern "C" int Adobe_HFCLib_CleanHostFileForDomains(const char** cleanupURL, Adobe_HFCLib_CleanUpInfo* cleanupInfo);
