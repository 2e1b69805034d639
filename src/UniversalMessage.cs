/*
 * List entry for a server message, showing the sender, the title with its content in brackets, and
 * a date; a click passes the message to the stored callback.
 */
using UnityEngine.UI;
using PELVIREX;
using UnityEngine;

public class UniversalMessage : MonoBehaviour, IClear{

    public Text tFrom;
    public Text tMessage;
    public Text tDate;
    private ObjectMethod onClick;

    public MessageServer message;

    public void Init(MessageServer message, ObjectMethod clickMethod = null)
    {
        this.message = message;
        tFrom.text = message.from_user;
        tMessage.text = string.Format("{0} [{1}]", message.title, message.content);
		// DateTime.Parse uses the current culture and throws on text it cannot read; today's
		// messages show a fixed word, others show day and month as two-digit numbers.
		System.DateTime messageDate = System.DateTime.Parse(message.date);
		if (messageDate.Date == System.DateTime.Today)
		{
			tDate.text = "Dzisiaj";
		}
		else
		{
			tDate.text = messageDate.ToString("dd MM");
		}
        onClick = clickMethod;
    }

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick(message);
        }
    }




    public void Clear()
    {
        Destroy(this.gameObject);
    }
}
