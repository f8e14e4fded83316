/*
 * When the on-screen Query button is clicked, starts a coroutine that downloads a quotes CSV from
 * a finance web service and logs the response text once the download ends.
 */
using System.Collections;
using UnityEngine;

public class QueryCurrenies : MonoBehaviour
{
    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 200, 100, 100), "Query"))
            StartCoroutine(QueryCurreny());
    }

    IEnumerator QueryCurreny()
    {// yahoo finance 
        WWW query = new WWW("http://finance.yahoo.com/d/quotes.csv?e=.csv&f=sl1d1t1&s=USDINR=X");
        yield return query;
        Debug.Log(query.text);
    }

}
