/*
 * Checks that Logger appends each call as one line made of the category text followed directly by
 * the message, with nothing between them.
 */
using System.IO;
using HostFileFix;
using Xunit;

public class LoggerTests
{
    [Fact]
    public void LogMessageAppendsCategoryAndMessageLines()
    {
        string path = Path.GetTempFileName();
        Logger logger = new Logger(path);

        logger.LogMessage("' Info ::'", "first");
        logger.LogMessage("Error ::", "second");

        Assert.Equal(new[] { "' Info ::'first", "Error ::second" }, File.ReadAllLines(path));
        File.Delete(path);
    }
}
