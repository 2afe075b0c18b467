/*
 * Sets the target frame rate to -1, loads configuration, opens the main menu scene and loads all
 * Sounds resources.
 */
using System;
using UnityEngine;
using BxLib;
using BxLib.BxAds;


public class Main : MonoBehaviour
{
	private void Awake()
	{
		Application.targetFrameRate = -1;
	}
	private void Start()
	{
		Configuration.Instance.loadData();
		GuiManager.instance.ChangeScene("SceneMainMenu");
		UnityEngine.Object[] objs = Resources.LoadAll("Sounds");
		int i = 0;
	}
}
