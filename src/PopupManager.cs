/*
 * Sets up a popup from a type code, a title and a message, then relays button clicks to
 * subscribers through events. Init picks which buttons show and fills the labels. When the label
 * comes out wider than the message box, Init inserts a line break and enlarges the box and
 * background to fit two lines. Handlers must subscribe to the events for clicks to do anything,
 * and close destroys the popup object.
 */
using UnityEngine;

public class PopupManager : Singleton<PopupManager>
{
    public delegate void DelegateFunc();

    public GameObject okBtn;
    public GameObject cancelBtn;
    public GameObject confirmBtn;

    public UILabel titleLabel;
    public UILabel msgLabel;
    public UISprite msgBox;

    public UISprite background;

    public event DelegateFunc OkAction;
    public event DelegateFunc CancelAction;
    public event DelegateFunc ConfirmAction;


    public void Init(int type, string title, string msg)
    {
        // Type 1 shows only the confirm button and type 2 shows ok and cancel; any other value
        // leaves the buttons as they were.
        if(type == 1)
        {
            okBtn.SetActive(false);
            cancelBtn.SetActive(false);
            confirmBtn.SetActive(true);
        }
        else if (type == 2)
        {
            okBtn.SetActive(true);
            cancelBtn.SetActive(true);
            confirmBtn.SetActive(false);
        }

        titleLabel.text = title;
        msgLabel.text = msg;

        int msgWidth = msgLabel.width;
        float boxWidth = msgBox.localSize.x;

        if(msgWidth > boxWidth)
        {
            float value = msgLabel.floatSpacingX;
            // Example: font size 10, spacing 0, 30 characters gives 0 + 29 - 3 = 26. A position past
            // the end of the message breaks after its last character.
            int pos = (int)(msgLabel.fontSize * value + (msg.Length - 1)) - 3;
            msgLabel.text = msg.Insert(System.Math.Min(pos, msg.Length), "\n");
            // The box grows to two label heights for the two lines, and the background is kept 100
            // taller than the box.
            msgBox.height = msgLabel.height * 2;
            background.height = msgBox.height + 100;
        }
    }

    public void OnClickOkButton()
    {
        // An event with no subscribers is null, so a click then does nothing.
        if(OkAction != null)
            OkAction();
    }

    public void OnClickCancelButton()
    {
        if(CancelAction != null)
            CancelAction();
    }

    public void OnClickConfirmButton()
    {
        if (ConfirmAction != null)
            ConfirmAction();
    }

    public void close()
    {
        Destroy(gameObject);
    }
    

}
