/*
 * Carries the application's identity and copies it onto Application Insights telemetry.
 * MonitoringCysator.Init registers CysatorTelemetryInitializer with the app object, and the
 * initializer then fills the user, component and cloud context fields on every telemetry item.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using Serilog;
using Serilog.Events;

namespace NorvaRa
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class NorvaRaIdentyfikacjaApp
    {
        public string NumerSeryjny { get; set; }
        public string IdentyfikatorKlucza { get; set; }
        public string NazwaProgramu { get; set; }
        public string WersjaProgramu { get; set; }
        public string LoginIntercenbud { get; set; }
    }

    internal class CysatorTelemetryInitializer : ITelemetryInitializer
    {
        /// <summary>
        /// Kept by reference, so later changes to the app object's properties show up in telemetry
        /// sent afterwards.
        /// </summary>
        private readonly NorvaRaIdentyfikacjaApp _app;
        internal CysatorTelemetryInitializer(NorvaRaIdentyfikacjaApp app)
        {
            _app = app;
        }
        public void Initialize(Microsoft.ApplicationInsights.Channel.ITelemetry telemetry)
        {
            // With no app object, the telemetry is left unchanged.
            if (_app == null)
            {
                return;
            }
            telemetry.Context.User.Id = _app.IdentyfikatorKlucza;
            telemetry.Context.User.AccountId = _app.LoginIntercenbud;
            telemetry.Context.User.AuthenticatedUserId = _app.NumerSeryjny;
            telemetry.Context.Component.Version = _app.WersjaProgramu;
            telemetry.Context.Cloud.RoleName = _app.NazwaProgramu;
        }
    }
}
