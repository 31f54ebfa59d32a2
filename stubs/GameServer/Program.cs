// Stand-in of the game's web service: `dotnet run --project stubs/GameServer` serves it on http://127.0.0.1:80 until killed.
GameServer.ServerHost.Start().WaitForShutdown();
