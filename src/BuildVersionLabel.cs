/*
 * Shows Version joined with the integer from the buildVersion text resource, so 0.1 and 42 give
 * 0.1.42.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BuildVersionLabel : MonoBehaviour
{
    public string Version = "0.1";

	// Use this for initialization
	void Start ()
	{
	    var buildVersion = Resources.Load<TextAsset>("buildVersion");
        int buildNr = System.Convert.ToInt32(buildVersion.ToString());
        GetComponent<Text>().text = Version + "." + buildNr;

	}
	
}
