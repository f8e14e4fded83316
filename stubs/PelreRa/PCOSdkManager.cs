// Stand-in for the PelreRa toy-scanner SDK (PelreRa.Sdk.PCOSdkManager and its event args): a scanner device that reports a code presented to it from outside; it invents no code.
using System;
using UnityEngine;

namespace PelreRa.Sdk
{
    /// <summary>A scanned code as the code adapter reports it: the code and the activation result (JSON text).</summary>
    [Serializable]
    public class PCOCode
    {
        public string code;
        public string activationResult;
    }

    public class PCOCodeAdapterEventArgs : EventArgs
    {
        /// <summary>codeJson: {"code": "...", "activationResult": "..."}.</summary>
        public PCOCodeAdapterEventArgs(string codeJson, int errorCode)
        {
            Code = JsonUtility.FromJson<PCOCode>(codeJson);
            ErrorCode = errorCode;
        }

        public PCOCode Code { get; private set; }
        public int ErrorCode { get; private set; }
    }

    public class PCOSdkResultEventArgs : EventArgs
    {
        public string Result { get; internal set; }
    }

    public class PCOSdkManager
    {
        static readonly PCOSdkManager instance = new PCOSdkManager();

        public static PCOSdkManager Instance { get { return instance; } }

        public event EventHandler<PCOCodeAdapterEventArgs> OnCodeDetected;
        public event EventHandler<PCOCodeAdapterEventArgs> OnCodeActivationStarted;
        public event EventHandler<PCOCodeAdapterEventArgs> OnCodeActivationEnded;
        /// <summary>The result event of the SDK's own mode; code adapter mode is always on here, so it is not raised.</summary>
        public event EventHandler<PCOSdkResultEventArgs> OnSdkResultReturned;

        /// <summary>True while the scanner is open, from StartCodeScanner until a code is presented.</summary>
        public bool IsScanning { get; private set; }

        public bool IsCodeAdapterModeEnabled() { return true; }

        /// <summary>This machine has no NFC reader.</summary>
        public bool IsNFCAvailable() { return false; }

        /// <summary>The scanner's own screen, language and NFC settings: this scanner shows nothing, so they change nothing.</summary>
        public void SetFullscreen(bool fullscreen) { }

        public void SetLocalization(string language) { }

        public void SetNFCForeground(bool foreground) { }

        public void ShowNFCSettings() { Debug.Log("[PCOSdk] no NFC settings on this machine"); }

        public void StartCodeScanner()
        {
            IsScanning = true;
            Debug.Log("[PCOSdk] scanner open");
        }

        /// <summary>
        /// Outside the SDK: a test or the start holds a toy to the open scanner. The code (same JSON form as
        /// PCOCodeAdapterEventArgs takes) is reported as detected, activation started and ended, and the scanner closes.
        /// Returns false, reporting nothing, when the scanner is not open.
        /// </summary>
        public bool PresentCode(string codeJson)
        {
            if (!IsScanning) return false;
            IsScanning = false;
            var args = new PCOCodeAdapterEventArgs(codeJson, 0);
            if (OnCodeDetected != null) OnCodeDetected(this, args);
            if (OnCodeActivationStarted != null) OnCodeActivationStarted(this, args);
            if (OnCodeActivationEnded != null) OnCodeActivationEnded(this, args);
            return true;
        }
    }
}
