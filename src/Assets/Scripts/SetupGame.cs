/*
 * Runs first-launch setup when GameGlobals reports it as not yet done. It starts a country lookup
 * and marks a joystick as connected for any non-empty joystick name or a console device.
 * GameGlobals.Setup runs on every Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SetupGame : MonoBehaviour {

	void Start () 
	{
		if (GameGlobals.isOneTimeSetupCompleted == false)
		{
			StartCoroutine ("GetCountryCo");
			int joystickCount = Input.GetJoystickNames().Length;
			CGUtils.DebugLog ("Joysticks connected: " + joystickCount);
			for (int i = 0; i < joystickCount; i++)
			{
				if (Input.GetJoystickNames()[i].Length > 0)
				{
					GameGlobals.isJoystickConnected = true;
				}
			}
			
			if (SystemInfo.deviceType == DeviceType.Console)
			{				
				GameGlobals.isJoystickConnected = true;
			}
		}
		
		GameGlobals.Setup();		
	}


	IEnumerator GetCountryCo()
    {
        WWW wwwRequest = new WWW("http://ip-api.com/json");
        yield return wwwRequest;

        if (string.IsNullOrEmpty(wwwRequest.error) && wwwRequest.text.Contains("countryCode"))
        {
            CGUtils.DebugLog("Returned:" + wwwRequest.text);
            
            // Relies on compact JSON such as "countryCode":"US". The name is 11 characters and the
            // quote-colon-quote after it is 3 more, so an offset of 14 lands on the two-letter
            // code.
            string countryCode = wwwRequest.text.Substring(wwwRequest.text.IndexOf("countryCode") + 14, 2);
            CGUtils.DebugLog("parse:" + countryCode);
            
            // A code that is already saved is kept. New codes are stored in lower case, and a
            // failed lookup falls back to us.
            if (!PlayerPrefs.HasKey ("CountryCode"))
                PlayerPrefs.SetString ("CountryCode", countryCode.ToLower ());
        }
        else
        {
            CGUtils.DebugLogError("WWW GetCountryCo Error:" + wwwRequest.error);

            if (!PlayerPrefs.HasKey ("CountryCode"))
                PlayerPrefs.SetString ("CountryCode", "us");
        }
    }
}
