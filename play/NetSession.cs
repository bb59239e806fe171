// The network session, started as the engine's launcher did (`--server <port>` / `--client <port>`), and the entity
// prefabs it instantiates: BoltPrefabs.SelectorEntity (a3boltSelectorNetInputer) and PawnEntity (a3boltPawnNetInputer).
using UnityEngine;
using static Play.Kit;

namespace Play
{
    public static class NetSession
    {
        /// <summary>The server's address: the server listens there and the client connects to it.</summary>
        public static string Address = "127.0.0.1";

        /// <summary>After GameHost.Start: starts a server (returns the port it listens on; 0 picks one) or a client.</summary>
        public static int Start(bool server, int port)
        {
            EngineHost.BuildAssets(() =>
            {
                BoltNetwork.RegisterPrefab(BoltPrefabs.SelectorEntity, Entity<a3boltSelectorNetInputer>("SelectorEntity"));
                BoltNetwork.RegisterPrefab(BoltPrefabs.PawnEntity, Entity<a3boltPawnNetInputer>("PawnEntity"));
            });
            if (server)
                port = BoltNetwork.StartServer(Address, port);
            else
                BoltNetwork.StartClient(Address, port);
            var load = EngineHost.SceneLoader;
            EngineHost.SceneLoader = index =>
            {
                load(index);
                BoltNetwork.SceneLoaded(EngineHost.SceneNames[index]);
            };
            BoltNetwork.SceneLoaded(EngineHost.SceneNames[0]);
            return port;
        }

        static GameObject Entity<T>(string name) where T : Component
        {
            var go = Go(name);
            go.Add<BoltEntity>();
            go.Add<T>();
            return go;
        }
    }
}
