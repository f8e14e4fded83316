/*
 * Clicking the Test button starts 20 threads that each run Run once. Run lowers a shared value by
 * a random amount under a lock, clamped at 0, and queues a log line. Update takes at most one line
 * per frame from the queue under the same lock and logs it on the main thread with a running
 * count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Threading;

public class TestMain : MonoBehaviour
{
    public TestMain()
    {
    }

    void Start()
    {

    }

    int count = 0;
    protected Queue<string> logQueue = new Queue<string>();

    private object thisLock = new object();
    private double initValue = 100;
    private System.Random random = new System.Random();

    public void Run()
    {
        lock (thisLock)
        {
            // NextDouble is in [0, 1), so each run lowers the value by less than 10. The shared
            // System.Random is used only inside the lock, since it is not safe for concurrent use.
            initValue -= random.NextDouble() * 10;
            if (initValue < 0)
            {
                initValue = 0;
            }

            logQueue.Enqueue("Value: " + initValue);
        }
    }

    void Update()
    {
        lock (thisLock)
        {
            if (logQueue.Count > 0)
            {
                // One entry per frame, so the 20 lines from a click need at least 20 frames to
                // appear.
                count++;
                Debug.Log(count+":"+logQueue.Dequeue());
            }
        }
    }

    void Test()
    {
        for(int at = 0; at < 20; at++)
        {
            var thread = new System.Threading.Thread(Run);
            thread.Start();
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 100, 100), "Test"))
        {
            Test();
        }
    }
}
