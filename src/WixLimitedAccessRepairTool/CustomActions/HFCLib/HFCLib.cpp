#include "HFCLib.h"

#include <cctype>
#include <cstdlib>
#include <fstream>
#include <iterator>
#include <sstream>
#include <string>

namespace
{
    bool sameHostName(const std::string& name, const char* domain)
    {
        size_t i = 0;
        for (; i < name.size() && domain[i] != '\0'; i++)
        {
            if (std::tolower((unsigned char)name[i]) != std::tolower((unsigned char)domain[i]))
                return false;
        }
        return i == name.size() && domain[i] == '\0';
    }

    // An entry is an address followed by host names; what follows '#' is a comment
    bool mapsDomain(const std::string& line, const char** cleanupURL)
    {
        std::istringstream fields(line.substr(0, line.find('#')));
        std::string address, name;
        if (!(fields >> address))
            return false;
        while (fields >> name)
        {
            for (const char** domain = cleanupURL; *domain != nullptr; domain++)
            {
                if (sameHostName(name, *domain))
                    return true;
            }
        }
        return false;
    }
}

int Adobe_HFCLib_CleanHostFileForDomains(const char** cleanupURL, Adobe_HFCLib_CleanUpInfo* cleanupInfo)
{
    const char* systemRoot = std::getenv("SystemRoot");
    if (systemRoot == nullptr)
        return 1;
    std::string hostsPath = std::string(systemRoot) + "/System32/drivers/etc/hosts";

    std::ifstream input(hostsPath, std::ios::binary);
    if (!input)
        return 2;
    std::string content((std::istreambuf_iterator<char>(input)), std::istreambuf_iterator<char>());
    input.close();

    // Keep each line with its own line ending
    std::string kept;
    int removed = 0;
    for (size_t start = 0; start < content.size();)
    {
        size_t end = content.find('\n', start);
        end = (end == std::string::npos) ? content.size() : end + 1;
        std::string line = content.substr(start, end - start);
        if (mapsDomain(line, cleanupURL))
            removed++;
        else
            kept += line;
        start = end;
    }

    if (removed > 0)
    {
        std::ofstream output(hostsPath, std::ios::binary | std::ios::trunc);
        output << kept;
        output.close();
        if (!output)
            return 3;
    }
    cleanupInfo->numOfEntriesRemoved = removed;
    return 0;
}
