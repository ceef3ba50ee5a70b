/*
 * Plain data holder pairing a user ID with a code string.
 */
using System.ServiceModel;

namespace DralevoComm
{
    public class Client
    {
        public string UserID { get; set; }
        public string CcCode { get; set; }
    }
}
