using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel to the application server: server is given as "host:port" and
    /// service is the service's name, reached at net.tcp://server/service. Each instance opens a new
    /// session channel.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string server, string service)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + server + "/" + service));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
