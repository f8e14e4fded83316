/*
 * Fetches the current time from network time servers on a background thread and reports it as Unix
 * seconds through OnServerTimeRequested. GetNetworkTimeAsync uses isLock so only one request runs
 * at a time, reports -1 at once when the device has no network, and otherwise starts
 * GetNetworkUTCTime on a new thread. That worker tries servers in order, reads the first connected
 * server's full reply and parses it with GetUnixTime; its finally block always raises the event
 * and releases the lock. Any failure is reported as -1.
 */
using System;
using FourSquare.SimpleJSON;
using System.Security.Cryptography;
using UnityEngine;

using System.Threading;
using System.Net.Sockets;
using System.IO;

using CalviNor;

public class Encryption : SceneInstance<Encryption>
{
    public event MethodInt OnServerTimeRequested;

    const float timeout = 1;
    readonly string[] timeServers = { "time-c.nist.gov", "nist1-macon.macon.ga.us", "wolfnisttime.com", "time-a.nist.gov", "time-b.nist.gov" };
    /// <summary>
    /// GAME_TIME_SERVER=host:port, when set, is the one server asked, in place of the list and port 13.
    /// </summary>
    const string timeServerVariable = "GAME_TIME_SERVER";

    bool isLock = false;

    void Awake()
    {
        instance = this;
    }

    public void GetNetworkTimeAsync()
    {
        // A call made while a request is pending is ignored and gets no callback of its own; only
        // the pending request's result is raised.
        if (!isLock) 
        {
            isLock = true;

            //Check Network Connectivity
            if (Application.internetReachability != NetworkReachability.NotReachable) 
            {
                Thread thread = new Thread(GetNetworkUTCTime);
                thread.Start();
            }
            else
            {
                if (OnServerTimeRequested != null) 
                {
                    OnServerTimeRequested(-1);
                }
                isLock = false;
            }
        }
    }

    /// <summary>
    /// Runs on the worker thread, so on this path OnServerTimeRequested handlers are called off
    /// Unity's main thread.
    /// </summary>
    void GetNetworkUTCTime()
    {
        int output = -1;
        TcpClient client = null;

        //Target Time Servers
        try 
        {
            // An unset variable becomes an empty string, which splits into one part and selects
            // the built-in list on port 13; only a value with exactly one colon overrides both. A
            // port that is not a number throws, which ends with -1.
            string[] setting = (Environment.GetEnvironmentVariable(timeServerVariable) ?? "").Split(':');
            string[] servers = setting.Length == 2 ? new[] { setting[0] } : timeServers;
            int port = setting.Length == 2 ? Convert.ToInt32(setting[1]) : 13;
            for (int i = 0; i < servers.Length; i++)
            {
                //Create Client
                client = new TcpClient();
                IAsyncResult result = client.BeginConnect(servers[i], port, null, null);

                //Waiting Connection
                // The wait also ends when the connection is refused, so only a connected client counts.
                bool success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(timeout)) && client.Connected;

                if (success)
                {
                    //Read Response
                    StreamReader reader = new StreamReader(client.GetStream());
                    string response = reader.ReadToEnd();

                    //Response To Unix Time
                    output = GetUnixTime(response);
                    Debug.Log("Server time in Unix" + output);
                    client.Close();

                    // The first server that connects ends the loop even if its reply does not
                    // parse, in which case -1 is reported.
                    break;
                }
                else
                {
                    Debug.Log("Fail to connect time server");
                    client.Close();
                }
            }
        }
        catch
        {
            Debug.Log("Exception: Fail to connect time server");
        }
        finally 
        {
            if (client != null) client.Close();
            if (OnServerTimeRequested != null) 
            {
                OnServerTimeRequested(output);
            }
            isLock = false;
        }
    }

    //Parsing File Context To Unix time
    static int GetUnixTime(string serverResponse)
    {
        if (!string.IsNullOrEmpty(serverResponse))
        {
            string[] tokens = serverResponse.Split(' ');
            // The reply is split on single spaces; fewer than six tokens, or a sixth token other
            // than "0", gives -1.
            if (tokens.Length >= 6)
            {
                string healthStatus = tokens[5];
                if (healthStatus == "0")
                {
                    string[] date = tokens[1].Split('-');
                    string[] clock = tokens[2].Split(':');
                    // The second token is read as year-month-day with a two-digit year offset by
                    // 2000, the third as hours:minutes:seconds; the span from the Unix epoch is
                    // truncated to whole seconds.
                    DateTime time = new DateTime(Convert.ToInt32(date[0]) + 2000, Convert.ToInt32(date[1]), Convert.ToInt32(date[2]),
                        Convert.ToInt32(clock[0]), Convert.ToInt32(clock[1]), Convert.ToInt32(clock[2]));
                    return (int)(time - (new DateTime(1970, 1, 1))).TotalSeconds;
                }
            }
        }
        return -1;
    }
}
