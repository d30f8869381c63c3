/*
 * Holds the process-wide host and registers its services: a gRPC server on localhost at the
 * control channel port, a ConnectionManager singleton, and the UI11 services in gRPC hosting mode.
 * Setting Host also passes it to UI11.Lib, so both share one container. Host must be set before
 * the other members are used, because every accessor resolves from it on each call.
 */
using Grpc.Core;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Comm11.Channels;
using Microsoft.Extensions.Hosting;
using AlbeNex.LR.Api.Grpc;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Services;
using System;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;

namespace AlbeNex.LR.LrAgentLib
{
    internal class Lib
    {
        /// <summary>
        /// Limits both received and sent gRPC messages to 64 * 1024 * 1024 = 67,108,864 bytes.
        /// </summary>
        private const int MaxGrpcVideoFrameBytes = 64 * 1024 * 1024;
        private static IHost? _host;
        public static IHost Host
        {
            get { return _host ?? throw new Exception("Improper initialization: Cannot request Lib Host before it has been set."); }
            set
            {
                _host = value;
                UI11.Lib.Host = value;
            }
        }
        public static IServiceProvider Services => _host?.Services ?? throw new Exception("Improper initialization");

        public static void ConfigureServices(HostBuilderContext context, IServiceCollection services)
        {
            services.AddSingleton(_ =>
            {
                // This factory runs on the first request for Server, and in this code that request
                // comes from StartServices or StopServices.
                Server server = new Server(new[]
                {
                    new ChannelOption("grpc.max_receive_message_length", MaxGrpcVideoFrameBytes),
                    new ChannelOption("grpc.max_send_message_length", MaxGrpcVideoFrameBytes),
                });
                server.Services.Add(LrAgent.BindService(new LrAgentImpl()));
                server.Ports.Add(new ServerPort(
                    "localhost",
                    ChannelTypeHelper.GetPort(ChannelType.GrpcControl),
                    ServerCredentials.Insecure));
                return server;
            });
            services.AddSingleton<ConnectionManager>();
            UI11.Lib.ConfigureServices(context, services, UiHostingMode.Grpc);
        }

        /// <summary>
        /// Throws if the window manager is not registered or has no main window yet, so a null is
        /// never returned.
        /// </summary>
        public static Window? AppMainWindow =>
            (_host!.Services.GetService<UI11.Contracts.Services.IWindowManagerService>()
             ?? throw ExceptionHelper.Log(new Exception("Improper initialization"))).AppMainWindow
            ?? throw ExceptionHelper.Log(new Exception("Improper initialization"));

        public static DispatcherQueue AppDispatcherQueue => AppMainWindow!.DispatcherQueue;

        public static void StartServices()
        {
            _host!.Services.GetRequiredService<Server>().Start();
        }

        public static void StopServices()
        {
            // Blocks the caller until the server's shutdown task completes.
            _host!.Services.GetRequiredService<Server>().ShutdownAsync().Wait();
        }

        public static ConnectionManager ConnectionManager =>
            _host?.Services?.GetRequiredService<ConnectionManager>() ?? throw new Exception("Improper Initialization");
    }
}
