// Stand-in for the PelreRa toy-scanner SDK (PelreRa.Sdk.PCOSdkManager and its event args): a scanner device that reports the code of a toy the player holds to it (the start's `scan`); it invents no code.
using System;
using System.Linq;
using System.Text.Json;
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
        /// Outside the SDK: the player holds a toy to the open scanner (the start's `scan CODE`). Its code is reported as
        /// detected, activation started and ended, and the scanner closes. This stand-in's activation knows a toy by its
        /// reward id: a code of digits activates with that reward, any other fails. Returns false, reporting nothing, when
        /// the scanner is not open.
        /// </summary>
        public bool Scan(string code)
        {
            if (!IsScanning) return false;
            IsScanning = false;
            string result = code.All(char.IsDigit)
                ? "{\"result\": \"succeeded\", \"content\": {\"results_array\": [{\"reward_id\": \"" + code + "\"}]}}"
                : "{\"result\": \"failed\"}";
            string codeJson = JsonSerializer.Serialize(new PCOCode { code = code, activationResult = result }, new JsonSerializerOptions { IncludeFields = true });
            var args = new PCOCodeAdapterEventArgs(codeJson, 0);
            if (OnCodeDetected != null) OnCodeDetected(this, args);
            if (OnCodeActivationStarted != null) OnCodeActivationStarted(this, args);
            if (OnCodeActivationEnded != null) OnCodeActivationEnded(this, args);
            return true;
        }
    }
}
