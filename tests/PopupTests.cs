/*
 * Loads a scene that holds only the popup container and the popup manager, then checks the
 * manager's queue: a popup asked for while another is open is shown only after the open one
 * closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalviNor;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PopupTests : FreshSave
    {
        public PopupTests()
        {
            // Registers a "popups" scene with two groups of component types, the container and the
            // manager; loading it in the constructor gives each test a PopupManager.Instance to
            // queue into.
            Engine.SetSceneTable(new Dictionary<string, Type[][]> { { "popups", new[] { new[] { typeof(PopupContainer) }, new[] { typeof(PopupManager) } } } });
            Engine.LoadScene("popups");
        }

        static Hashtable Message(string title, ButtonFormat confirm)
        {
            var table = new Hashtable();
            table[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.SimplePopup);
            table[PopupProperty.Title] = title;
            table[PopupProperty.Description] = "txt_math_gate_fail_msg";
            table[PopupProperty.ConfirmButton] = confirm;
            return table;
        }

        [Fact]
        public void AQueuedPopupWaitsUntilTheOpenOneHasClosed()
        {
            // Both popups are queued back to back; their titles tell which one the shared
            // titleText belongs to.
            PopupManager.Instance.AddPopupToQueueAndShow(Message("first", new ButtonFormat("txt_ok")));
            PopupManager.Instance.AddPopupToQueueAndShow(Message("second", new ButtonFormat("txt_ok")));
            Engine.RunSeconds(0.5f);
            Assert.Equal("first", Commands.Find("titleText").GetComponent<UnityEngine.UI.Text>().text);

            PopupManager.Instance.ActivePopup.Close();
            Engine.RunSeconds(0.5f);
            Assert.Equal("second", Commands.Find("titleText").GetComponent<UnityEngine.UI.Text>().text);
        }
    }
}
