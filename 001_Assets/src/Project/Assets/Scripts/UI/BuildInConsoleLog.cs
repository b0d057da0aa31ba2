/*
 * Mirrors every Unity log message into an on-screen scrolling list, with per-type counters in a
 * header and an alarm image for errors. Awake subscribes to Application.logMessageReceived and
 * seeds the five counters. Each message either creates a new text element or, once more than
 * MessageAmountShown have arrived, reuses the oldest one. Each element's GameObject name holds its
 * log type, which tells the counters which type to lower when the element is reused. The object
 * survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildInConsoleLog : MonoBehaviour {

    [SerializeField]
    private Transform BuildInConsoleContent;

    [SerializeField]
    private Transform BuildInConsoleTextBuffer;

    [SerializeField]
    private GameObject BuildInConsolePanel;

    [SerializeField]
    private GameObject BuildInConsoleTextElement;

    [SerializeField]
    private ScrollRect BuildInConsoleScrollRect;

    [SerializeField]
    private GameObject alarmImage;

    [SerializeField]
    private int alarmImageShownTime = 5;
    private float alarmImageTimer = 0;
    private bool alarmTrigger;

    [SerializeField]
    private int MessageAmountShown = 0;

    [SerializeField]
    private Text header;

    /// <summary>
    /// Keys match LogType names, and messageAddCount and messageRemoveCount throw on any other key.
    /// </summary>
    private Dictionary<string, int> messagesAmount = new Dictionary<string, int>();
    /// <summary>
    /// Count of messages received, kept at or below MessageAmountShown by the recycling branch.
    /// </summary>
    private int messageAmount = 0;

    // Use this for initialization
    void Awake ()
    {
        GameLogger.enableLogs = true;
        DontDestroyOnLoad(this.gameObject);
        Application.logMessageReceived += BuildInConsoleLogGetMessage;
        messagesAmount.Add("Assert", 0);
        messagesAmount.Add("Error", 0);
        messagesAmount.Add("Log", 0);
        messagesAmount.Add("Warning", 0);
        messagesAmount.Add("Exception", 0);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(alarmTrigger)
        {
            // A later Error or Exception while the image is showing does not reset this timer, so
            // the image hides alarmImageShownTime seconds after the first one.
            alarmImageTimer += Time.deltaTime;
            if(alarmImageTimer >= alarmImageShownTime)
            {
                alarmImage.SetActive(false);
                alarmTrigger = false;
                alarmImageTimer = 0;
            }
        }       
    }

    private bool BuildInConsolePanelTrigger = false;
    public void OpenBuildInConsolePanel()
    {
        // The panel state is tracked by this flag and is not read back from the panel. The flag
        // starts false, so the first call opens the panel.
        BuildInConsolePanel.SetActive(!BuildInConsolePanelTrigger);
        BuildInConsolePanelTrigger = !BuildInConsolePanelTrigger;
    }
    

    public void ClearLog()
    {
        foreach (Transform child in BuildInConsoleContent)
        {
            Destroy(child.gameObject);
        }
        messagesAmount["Assert"] = 0;
        messagesAmount["Error"] = 0;
        messagesAmount["Log"] = 0;
        messagesAmount["Warning"] = 0;
        messagesAmount["Exception"] = 0;

        updateAmountText();
    }
    
    public void messageAddCount(string type)
    {
        messagesAmount[type]++;
        updateAmountText();
    }
    public void messageRemoveCount(string type)
    {
        messagesAmount[type]--;
        updateAmountText();
    }

    public void updateAmountText()
    {
        header.text = "Assert:<color=green> " + messagesAmount["Assert"] + " </color>    Exception:<color=blue> " + messagesAmount["Exception"] + " </color>\nLog:<color=black> " + messagesAmount["Log"] + " </color>\nWarning:<color=orange> " + messagesAmount["Warning"] + " </color>      Error:<color=red> " + messagesAmount["Error"] + " </color>";
    }

    public void BuildInConsoleLogGetMessage(string logString, string stackTrace, LogType type)
    {
        

        messageAmount++;
        GameObject message;
        // LogType converts to its enum name, so LogType.Warning becomes "Warning". That name is
        // the key for the counters and for the switch below.
        string nameType = "" + type;

        if (nameType == "Error" || nameType == "Exception")
        {
            alarmTrigger = true;
            alarmImage.SetActive(true);
        }


        // Example with MessageAmountShown 3: the fourth message raises messageAmount to 4. It
        // drops back to 3, and the oldest element is reused instead of a new one being created.
        if (messageAmount > MessageAmountShown)
        {
            messageAmount--;
            Transform el;
            el = BuildInConsoleContent.GetChild(0);
            // Reparenting to the buffer and back places the element last in the content, so the
            // reused entry appears at the bottom.
            el.SetParent(BuildInConsoleTextBuffer);
            el.SetParent(BuildInConsoleContent);
            message = el.gameObject;
            // The element's name is still the old type here, so that type's counter goes down
            // before the element is renamed below.
            messageRemoveCount(message.name);
        }
        else
        {
              message = Instantiate(BuildInConsoleTextElement, BuildInConsoleContent);
        }


        message.name = nameType;
        // Scrolls to the bottom so the newest entry is visible.
        BuildInConsoleScrollRect.verticalNormalizedPosition = 0f;

        messageAddCount(nameType);
        


        string mes = string.Empty;
        switch (nameType)
        {
            case "Assert":
                mes = "<color=green> " + type + " </color> \n" + logString + "\n" + stackTrace;
                break;
            case "Error":
                 mes = "<color=red> " + type + " </color> \n" + logString + "\n" + stackTrace;
                break;
            case "Log":
                 mes = "<color=black> " + type + " </color> \n" + logString + "\n" + stackTrace;
                break;
            case "Warning":
                 mes = "<color=orange> " + type + " </color> \n" + logString + "\n" + stackTrace;
                break;
            case "Exception":
                 mes = "<color=blue> " + type + " </color> \n" + logString + "\n" + stackTrace;
                break;
        }
        mes += "________________________________\n";
       message.GetComponent<Text>().text = mes;
    }
}
