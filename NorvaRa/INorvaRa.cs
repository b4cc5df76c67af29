/*
 * Contract for a monitoring logger: Init sets it up, the Monitoruj methods log events, SendData
 * flushes.
 */
namespace NorvaRa
{
    public interface INorvaRa
    {
        void Init(NorvaRaIdentyfikacjaApp app, bool enableAppInsights, string instrumentationKey,
            string logFileName);

        void SendData();
        void Monitoruj_ZaimportowaneCenniki(MonitoringData.ZaimportowaneCenniki statData);
        void Monitoruj_Information(string message);
    }
}
