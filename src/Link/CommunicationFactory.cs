/*
 * Holds the current link. It starts as a TCP link that is never connected, so it is offline and
 * sends nothing; each CreateCommunication closes the link it replaces without any event and puts
 * an unconnected new one in its place.
 */
namespace BlankApp.Link
{
    public static class CommunicationFactory
    {
        public static Communication communication = new NetCommunication();

        public static void CreateCommunication(CommunicationType type, string portName = null)
        {
            communication.Close();
            switch (type)
            {
                case CommunicationType.Usb:
                    communication = new HIDCommunication();
                    break;
                case CommunicationType.SerialPort:
                    communication = new SerialPortCommunication(portName);
                    break;
                default:
                    communication = new NetCommunication();
                    break;
            }
        }
    }
}
