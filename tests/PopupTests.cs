using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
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
        public void APopupShowsItsTextsAndItsConfirmButtonRunsTheActionAndClosesIt()
        {
            int confirmed = 0;
            SimplePopup popup = PopupManager.Instance.ShowPopup(Message("txt_math_gate_fail_title", new ButtonFormat("txt_ok", () => confirmed++)));
            Engine.RunSeconds(0.5f);

            List<string> texts = Commands.Texts();
            Assert.Contains("PopupContainer/SimplePopup(Clone)/titleText: Wrong Answer", texts);
            Assert.Contains("PopupContainer/SimplePopup(Clone)/descriptionText: That is not the right answer. Ask a grown-up for help.", texts);
            Assert.Contains("PopupContainer/SimplePopup(Clone)/confirmButtonText: OK", texts);
            Assert.Same(popup, PopupManager.Instance.ActivePopup);

            new Commands(TextWriter.Null).Tap("SimplePopup(Clone)/confirmButton");
            Engine.RunSeconds(0.5f);
            Assert.Equal(1, confirmed);
            Assert.False(popup);
            Assert.Null(PopupManager.Instance.ActivePopup);
            Assert.Empty(Commands.Texts());
        }

        [Fact]
        public void AQueuedPopupWaitsUntilTheOpenOneHasClosed()
        {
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
