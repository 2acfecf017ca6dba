using System;
using System.IO;
using System.Reflection;
using System.Threading;
using SevenOffice_Sync_Service;
using Xunit;

public class ServiceTests
{
    const string Log = @"c:\Selronix\Selronix SevenOffice Synchronization\Sync_SevenOffice.txt";

    [Fact]
    public void Start_without_connection_string_logs_it_and_starts_no_worker()
    {
        string saved = Environment.GetEnvironmentVariable("PROGRAMFILES(X86)");
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "Selronix Consulting", "Selronix SevenOffice Synchronization"));
        // The settings app's skeleton: an empty connection string.
        File.WriteAllText(Path.Combine(folder, "Selronix Consulting", "Selronix SevenOffice Synchronization", "app.config.xml"),
            "<configuration><connectionStrings><add name=\"constr_online\" connectionString=\"\" /></connectionStrings><appSettings /></configuration>");
        Environment.SetEnvironmentVariable("PROGRAMFILES(X86)", folder);
        try
        {
            File.Delete(Log);
            var service = new SO_Service();
            typeof(SO_Service).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { new string[0] });

            Assert.Equal("database innstillinger er ikke satt riktig.", File.ReadAllText(Log).Trim());
            var worker = (Thread)typeof(SO_Service).GetField("_thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
            Assert.False(worker.IsAlive);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PROGRAMFILES(X86)", saved);
        }
    }
}
