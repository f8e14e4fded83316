/*
 * Gates an action behind a simple sum: each opening draws two numbers, shows the formula and
 * clears the typed digits. Digit buttons append digits through Input, and Backspace removes the
 * last digit. Enter compares the parsed input with the answer; on a match it closes the popup and
 * invokes the "callback" parameter, otherwise it shows a failure message.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using CalviNor;

public class MathGatePopup : SimplePopup
{
    [SerializeField]
    protected TextMeshProUGUI inputField;
    [SerializeField]
    protected Button[] numberButtons;
    [SerializeField]
    protected Text formulaString;
    [SerializeField]
    protected int maxInputLength = 5;

    protected string currentInput = string.Empty;
    protected int answer = -1;

    private void Start()
    {
        for (int i = 0; i <= 9 && i < numberButtons.Length; i++)
        {
            // Copied on each iteration so each button's lambda keeps its own digit instead of
            // sharing the loop variable.
            var inputNumber = i;
            numberButtons[i].onClick.AddListener(() =>
            {
                Input(inputNumber);
            });
        }
    }

    protected override void InitPopup()
    {
        base.InitPopup();

        inputField.text = string.Empty;
        currentInput = string.Empty;
        answer = -1;

        // The integer Random.Range excludes its upper bound, so a and b each run from 1 to 8 and
        // the answer from 2 to 16.
        int a = Random.Range(1, 9);
        int b = Random.Range(1, 9);
        answer = a + b;
        formulaString.text = string.Format("{0} + {1} = ?", a, b);
    }

    public void Input(int i)
    {
        // No leading zero, and no digit past maxInputLength.
        if (string.IsNullOrEmpty(currentInput) && i == 0 || currentInput.Length >= maxInputLength)
        {
            Debug.Log("Wrong Input");
            return;
        }

        currentInput += i;
        inputField.text = currentInput;
    }

    public void Backspace()
    {
        if (!string.IsNullOrEmpty(currentInput) && currentInput.Length > 0)
        {
            currentInput = currentInput.Remove(currentInput.Length - 1);
            inputField.text = currentInput;
        }
    }

    public void Enter()
    {
        int inputInt;
        if (int.TryParse(currentInput, out inputInt) && inputInt == answer)
        {
            Close();
            (parameters["callback"] as UnityEngine.Events.UnityAction).Invoke();
        }
        else
        {
            SceneInstance<PopupManager>.Instance.ShowMessagePopup("txt_math_gate_fail_title", "txt_math_gate_fail_msg");
        }
    }
}
