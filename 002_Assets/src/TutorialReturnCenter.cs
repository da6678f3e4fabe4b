using UnityEngine;
using System.Collections;

public class TutorialReturnCenter : MonoBehaviour
{
    public TutorialReturnCenter inst;

    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(5f);
        CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/map {0}", 40000));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
