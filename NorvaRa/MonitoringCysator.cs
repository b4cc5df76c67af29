/*
 * Sets up Serilog's global static logger and writes monitoring events through it. Init must run
 * first: it always adds a console sink and a size-limited file sink, and when enableAppInsights is
 * true it also adds an Application Insights sink whose telemetry is stamped with the app identity
 * by CysatorTelemetryInitializer. Every other method logs through the shared Log.Logger, so calls
 * made before Init go to Serilog's default logger. SendData closes and flushes that logger and
 * should come last.
 */
using System;
using Serilog;

namespace NorvaRa
{
    public class MonitoringCysator : INorvaRa
        {
            public void Init(NorvaRaIdentyfikacjaApp app, bool enableAppInsights, string instrumentationKey, string logFileName)
            {
                if (enableAppInsights)
                {
                    var tc = Microsoft.ApplicationInsights.Extensibility.TelemetryConfiguration.CreateDefault();
                    tc.InstrumentationKey = instrumentationKey;
                    // Runs on each telemetry item from tc, attaching the app identity to every
                    // trace.
                    tc.TelemetryInitializers.Add(new CysatorTelemetryInitializer(app));

                    // The global minimum is Information, so Debug and Verbose events are dropped
                    // before they reach any sink, even though the file and Application Insights
                    // sinks accept Verbose. The file rolls to a new file at 100,000,000 bytes and
                    // keeps only 1 file, so older rolled files are deleted.
                    Serilog.Log.Logger = new Serilog.LoggerConfiguration()
                        .MinimumLevel.Information()
                        .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                        .WriteTo.File(logFileName,
                            Serilog.Events.LogEventLevel.Verbose,
                            "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                            null,
                            100000000,
                            null,
                            false,
                            false,
                            null,
                            RollingInterval.Infinite,
                            true,
                            1,
                            null,
                            null)
                        .WriteTo.ApplicationInsights(tc, Serilog.TelemetryConverter.Traces, Serilog.Events.LogEventLevel.Verbose)
                        .CreateLogger();
                    return;
                }
                Serilog.Log.Logger = new Serilog.LoggerConfiguration()
                    .MinimumLevel.Information()
                    .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                    .WriteTo.File(logFileName,
                        Serilog.Events.LogEventLevel.Verbose,
                        "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                        null,
                        100000000,
                        null,
                        false,
                        false,
                        null,
                        RollingInterval.Infinite,
                        true,
                        1,
                        null,
                        null)
                    .CreateLogger();


            }

            public void SendData()
            {
                Log.CloseAndFlush();

            }

            public void Monitoruj_ZaimportowaneCenniki(MonitoringData.ZaimportowaneCenniki statData)
            {
                // The @ operator destructures statData, so the nested Cenniki list and its fields
                // are logged as structured properties.
                Log.Logger.Information("Zaimportowane cenniki {@ZaimportowaneCenniki}", statData);
            }
            public void Monitoruj_KatalogiWlasne(MonitoringData.KatalogiWlasne statData)
            {
                Log.Logger.Information("Katalogi własne {@KatalogiWlasne}", statData);
            }

            public void LogInformation<T>(string messageTemplate, T propertyValue)
            {
                Log.Logger.Information(messageTemplate, propertyValue);
            }

            public void LogException(Exception ex, string messageTemplate)
            {
                Log.Logger.Error(ex, messageTemplate);
            }

            public void Monitoruj_Information(string message)
            {
                // The message is parsed as a template, so any text in braces becomes a
                // placeholder.
                Log.Logger.Information(message);
            }

        }
}
