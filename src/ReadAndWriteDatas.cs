/*
 * Holds the player's survey data and posts it to a server as a form, in a coroutine. Callers can
 * pass a loading panel to show during the request and an error panel to show the request's error
 * text. GameManager.EndGame triggers the upload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ReadAndWriteDatas : MonoBehaviour
{
    public static ReadAndWriteDatas instance;
    public Datas datas;
    const string URL = "https://survey.example/teachmod-re/send2.php";

    private void Awake()
    {
        // Keeps the first instance; on any later one only this component is destroyed.
        if (!instance)
            instance = this;
        else
            Destroy(this);
    }

    public void WriteDatasToServer(GameObject panelLoading = null, GameObject panelError = null)
    {
        // Datas is a struct, so the coroutine gets a copy taken at this call, and later edits to
        // datas are not sent.
        StartCoroutine(WriteDatas(datas, panelLoading, panelError));
    }

    IEnumerator WriteDatas(Datas datas, GameObject panelLoading = null, GameObject panelError = null)
    {
        if (panelLoading)
            panelLoading.SetActive(true);

        WWWForm form = new WWWForm();
        // The date is local time, formatted by the current culture.
        form.AddField("date", System.DateTime.Now.ToString());
        form.AddField("identifier", datas.identifier.ToString());
        // This field comes from GameManager.isFirstGame, not from datas.isFirstTest.
        form.AddField("1erEnvoi", GameManager.Instance.isFirstGame ? "1" : "0");
        // Each answer is sent as the name of its Sequence.CHOICE value.
        form.AddField("q1", datas.answerQ1.ToString());
        form.AddField("q2", datas.answerQ2.ToString());
        form.AddField("q3", datas.answerQ3.ToString());
        form.AddField("q4", datas.answerQ4.ToString());
        form.AddField("q5", datas.answerQ5.ToString());

        // The using declaration disposes the request when the coroutine finishes.
        using var www = UnityWebRequest.Post(URL, form);

        yield return www.SendWebRequest();

        // Any end hides the loading panel; a connection, HTTP or data error also shows the error panel.
        switch (www.result)
        {
            case UnityWebRequest.Result.Success:
                if (panelLoading)
                    panelLoading.SetActive(false);
                break;

            case UnityWebRequest.Result.ConnectionError:
            case UnityWebRequest.Result.ProtocolError:
            case UnityWebRequest.Result.DataProcessingError:
                if (panelLoading)
                    panelLoading.SetActive(false);
                if (panelError)
                {
                    // The error panel needs a Text component among its children to hold the
                    // message.
                    panelError.GetComponentInChildren<Text>().text = www.error;
                    panelError.SetActive(true);
                }
                break;
        }
    }

    public struct Datas
    {
        public string identifier;
        public int isFirstTest;
        public Sequence.CHOICE answerQ1;
        public Sequence.CHOICE answerQ2;
        public Sequence.CHOICE answerQ3;
        public Sequence.CHOICE answerQ4;
        public Sequence.CHOICE answerQ5;
    }
}
