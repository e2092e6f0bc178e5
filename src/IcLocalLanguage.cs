/*
 * Sets this object's UILabel to the localized text for key, once at Start.
 */
using UnityEngine;

public class IcLocalLanguage : MonoBehaviour {

    public  string key; 
	void Start () {
        gameObject.GetComponent<UILabel>().text = Language.Get(key);
	}
	
	void Update () {
	    
	}
}
