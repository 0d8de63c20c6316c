// Test helper: a fresh scene on a fresh data folder, as a new player's first launch, and a
// loopback listener for the game's connection check.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public static class Fresh
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "gnome-tests-" + Environment.ProcessId);
    public const string Offline = "http://127.0.0.1:9/";
    static string online;

    static Fresh()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
    }

    // A new scene; offline unless told otherwise. Tutorial passed unless told otherwise.
    public static Host Start(bool clearPrefs = true, bool tutorialPassed = true, bool isOnline = false, Action prepare = null)
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(7);
        if (clearPrefs)
        {
            PlayerPrefs.DeleteAll();
            StateHolder.initState();
            StateHolder.setTutorialPassed(tutorialPassed);
        }
        GooglePlayGames.PlayGamesPlatform.scores.Clear();
        UnityEngine.AndroidJavaObject.calls.Clear();
        Facebook.Unity.FB.lastRequest = null;
        UnityEngine.Advertisements.Advertisement.ready = true;
        MouseInputWrapper.touched = false;
        Utils.connectionCheckUrl = isOnline ? Online() : Offline;
        if (prepare != null)
        {
            prepare();
        }
        return new Host();
    }

    // The address of an HTTP listener on this machine that answers every request.
    public static string Online()
    {
        if (online == null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener listener = new HttpListener();
            online = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(online);
            listener.Start();
            listener.BeginGetContext(Answer, listener);
        }
        return online;
    }

    static void Answer(IAsyncResult result)
    {
        HttpListener listener = (HttpListener)result.AsyncState;
        HttpListenerContext context = listener.EndGetContext(result);
        listener.BeginGetContext(Answer, listener);
        context.Response.StatusCode = 200;
        context.Response.Close();
    }
}
