// Stand-in for the discovery library's ServiceWrapper<T>, which can't be had: it opens a WCF
// channel of contract T to net.tcp://{server}:{port}/{name of T}.
namespace ValreviaDiscovery
{
	using System;
	using System.Net.Sockets;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Messaging;
	using System.Runtime.Remoting.Proxies;
	using System.ServiceModel;

	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string server, string port)
		{
			var address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", server, port, typeof(T).Name));
			try
			{
				Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
			}
			catch (SocketException e)
			{
				// Mono connects while it creates the channel; elsewhere the first call fails, so
				// the failure is handed on to the calls, as a channel that could not be opened.
				Channel = (T)new UnopenedChannel(new EndpointNotFoundException(e.Message, e)).GetTransparentProxy();
			}
		}

		// A faulted channel of contract T: each call throws the failure; Abort does nothing.
		class UnopenedChannel : RealProxy, IRemotingTypeInfo
		{
			readonly Exception failure;

			public UnopenedChannel(Exception failure) : base(typeof(T)) { this.failure = failure; }

			public string TypeName { get; set; }

			public bool CanCastTo(Type type, object o)
			{
				return type.IsAssignableFrom(typeof(T)) || type.IsAssignableFrom(typeof(IClientChannel));
			}

			public override IMessage Invoke(IMessage message)
			{
				var call = (IMethodCallMessage)message;
				if (call.MethodName == "get_State")
					return new ReturnMessage(CommunicationState.Faulted, null, 0, call.LogicalCallContext, call);
				if (call.MethodName == "Abort")
					return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
				return new ReturnMessage(failure, call);
			}
		}
	}
}
