// Stand-in for the distributor-selection component (Svc.SporlanObject). It holds no
// distributor catalogue, so every request is answered with an error message that makes no
// selection.
namespace Svc
{
    public class SporlanObject
    {
        /// <summary>
        /// Selects a distributor for the refrigerant code, evaporating and liquid temperatures
        /// (°C), circuit count, capacity (W) and line size, and answers with the selection text
        /// "product-circuits-tube-nozzle" or with a message starting "Error: ".
        /// </summary>
        public string Select(string refrigerant, double evaporatingTemperature, double liquidTemperature, int circuitCount, double capacity, string lineSize, int hotGasBypassMode)
        {
            return "Error: no distributor catalogue available";
        }
    }
}
