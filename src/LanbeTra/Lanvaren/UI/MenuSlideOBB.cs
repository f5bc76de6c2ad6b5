/*
 * Holds back the main menu until an Android expansion (OBB) file can be loaded. One second after
 * the slide opens, it either goes straight to the main menu or, when splitOBB is set, asks
 * GooglePlayDownloader for the expansion paths. If a main OBB exists, it starts ConnectObb; if
 * not, it shows the download button. OnDownload requests the file and starts the same coroutine,
 * which polls until the main path appears, loads it through WWW and opens the main menu on
 * success. The pathSet and loadingStarted flags are shared across these calls.
 */
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.VR;

namespace LanbeTra.Lanvaren.UI
{
	public class MenuSlideOBB : MenuSlide
	{		
		public Selectable downloadButton;
		public Text loadingMessage;
		public Text pleaseDownloadMessage;
		public Text downloadingMessage;

		private string expPath;
		private string mainPath;
		private string patchPath;

		/// <summary>
		/// Set once the main and patch paths have been looked up and never cleared, so later
		/// openings reuse the stored paths instead of searching again.
		/// </summary>
		private bool pathSet;
		/// <summary>
		/// Both ShowDownloadMessages and OnDownload can start ConnectObb, so only the first run
		/// that finds the file loads it; a load error clears the flag.
		/// </summary>
		private bool loadingStarted;

		public bool splitOBB;
		public bool debugOBB = true;

		public override void Awake()
		{
			menuType = CalledMenu.OBBData;
			
			base.Awake();
		}

		public override void SetActive(bool activate)
		{
			base.SetActive(activate);

			if (activate) StartCoroutine(TimeActivity());
		}

		private IEnumerator TimeActivity()
		{
			yield return new WaitForSeconds(1);

			if (splitOBB)
			{
				ShowDownloadMessages();
			}
			else
			{
				OnContinue();
			}
		}

		public void OnDownload()
		{
			ShowDownloadButton(false);
			GooglePlayDownloader.FetchOBB();

			// Polling starts right after the fetch request, so loading begins as soon as the main
			// file exists, with no further input.
			StartCoroutine(ConnectObb());
		}

		void OnContinue()
		{
			if (IsOpen) MenuManager.ShowMenu(CalledMenu.Main);
		}

		void ShowDownloadMessages()
		{
			// Both Unity's platform and the downloader must report Android; otherwise only a log
			// is written and nothing on the slide changes.
			if (Application.platform != RuntimePlatform.Android || !GooglePlayDownloader.RunningOnAndroid())
			{
				if(debugOBB) Debug.Log("GooglePlayDownloader needs Android device!");
				return;
			}

			// Main or patch file available?
			try
			{
				expPath = GooglePlayDownloader.GetExpansionFilePath();
			}
			catch (Exception e)
			{
				if(debugOBB) Debug.Log(e.Message);
			}

			// expPath stays null when the lookup threw, because the catch only logs.
			if (expPath == null) 
			{
				if(debugOBB) Debug.Log("External storage is not available!");
			}
			else 
			{
				if(debugOBB) Debug.Log("External storage accessable!");

				if (!pathSet) {
					pathSet = true;
					try
					{
						mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
					}
					catch (Exception e)
					{
						if(debugOBB) Debug.Log(e.Message);
					}

					try
					{
						patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
					}
					catch (Exception e)
					{
						if(debugOBB) Debug.Log(e.Message);
					}

					if(debugOBB) 
					{
						Debug.Log("Searched for .OBB pathes!");
						if(expPath != null)
						{
							Debug.Log("EXP: " + expPath);
						}
						if (mainPath != null)
						{
							Debug.Log("MAIN: " + mainPath);
						}
						if (patchPath != null)
						{
							Debug.Log("PATCH: " + patchPath);
						}
					}
					
					if(mainPath != null)
					{
						StartCoroutine(ConnectObb());
					}
				}

				// The main OBB is not present
				if (mainPath == null) 
				{
					if(debugOBB) 
					{
						Debug.Log("Automatic .OBB download failed – try to download manually!");
						Debug.Log("Download 200MB of game content - use WiFi");
					}
						// This runs on every call while the mainPath field is null, including
						// later openings where pathSet already skips the search.
						ShowDownloadButton(true);
				}
			}
		}

		IEnumerator ConnectObb()
		{	
			if(debugOBB) Debug.Log("Connecting .OBB archive ...");
			// This local hides the field, so the loop below never updates the mainPath field.
			string mainPath = null;

			do
			{
				// The first check also comes after a wait, and the loop ends only once
				// GetMainOBBPath returns a non-null path.
				yield return new WaitForSeconds(0.5f);

				if (debugOBB) Debug.Log("Wait for .OBB");

				try
				{
					mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				}
				catch (Exception e)
				{
					if(debugOBB) Debug.Log(e.Message);
				}
			} while(mainPath == null); 

			if (!loadingStarted)
			{
				loadingStarted = true;

				string uri = "file://" + mainPath;
				Debug.Log ("downloading "+uri);
				WWW www = WWW.LoadFromCacheOrDownload (uri, 0);
				yield return www;
				if (www.error != null)
				{
					if (debugOBB) Debug.Log ("wwww error "+www.error);
					// The download is offered again, and the file it brings is loaded.
					loadingStarted = false;
					ShowDownloadButton(true);
				}
				else
				{
					// The main menu only opens when the load succeeds.
					OnContinue ();
				}
			}
		}

		/// <summary>
		/// True swaps the loading text for the prompt and gives the button focus; false hides
		/// prompt and button and shows downloadingMessage, leaving loadingMessage as it was.
		/// </summary>
		void ShowDownloadButton(bool show)
		{
			if (show) 
			{ 
				loadingMessage.enabled = false;
				pleaseDownloadMessage.enabled = true;
				downloadButton.enabled = true;
				downloadButton.Select();
			} 
			else 
			{
				pleaseDownloadMessage.enabled = false;
				downloadButton.enabled = false;
				downloadingMessage.enabled = true;
			}
		}
	}
}
