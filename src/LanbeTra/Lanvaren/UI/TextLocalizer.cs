/*
 * Shows a text or image in the current game language: Awake hooks SetLanguage onto
 * LanguageManager's language event, Start applies the saved GameProgressData.GameLanguage, and
 * OnDestroy unhooks it. SetLanguage either enables one of three alternative Images or writes into
 * the Text on the same GameObject, taking the string from an inline field or copying it from
 * another Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
	public class TextLocalizer:MonoBehaviour {

		public bool useComponentText;

		public bool useImageText;

		/// <summary>
		/// Inline strings, used when neither useImageText nor useComponentText is set.
		/// </summary>
		public string eng;
		public string ger;
		public string fra;
		public string esp;
		public string ita;

		private string _key;

		/// <summary>
		/// Found on the same GameObject in Awake; needed whenever useImageText is false, since both
		/// text modes write into it.
		/// </summary>
		private Text _text;

		private Language _language;

		public Text engComponentText;
		public Text gerComponentText;
		public Text fraComponentText;
		public Text espComponentText;
		public Text itaComponentText;

		public Image engImageText;
		public Image gerImageText;
		public Image fraImageText;

		public void Awake()
		{
			_text = GetComponent<Text>();

			LanguageManager.RegisterForLanguageEvent(SetLanguage);
		}

		public void Start()
		{
			SetLanguage(GameProgressData.GameLanguage);
		}

		public void OnDestroy()
		{
			LanguageManager.UnregisterFromLanguageEvent(SetLanguage);
		}

		/// <summary>
		/// useImageText is checked first, so it overrides useComponentText; a language with no
		/// matching case leaves the display unchanged.
		/// </summary>
		public void SetLanguage(Language lang)
		{
			_language = lang;

			switch(lang)
			{
				case Language.ENG:{

					if(useImageText)
					{

						if(null!=engImageText)
						{
							engImageText.enabled = true;
						}

						if(null!=gerImageText)
						{
							gerImageText.enabled = false;
						}

						if(null!=fraImageText)
						{
							fraImageText.enabled = false;
						}
					}
					else
					{
						if(!useComponentText)
						{
							_text.text = eng;
						}
						else
						{
							// Copies the source Text's current string once; later edits to that
							// Text appear only on the next SetLanguage call.
							_text.text = engComponentText.text;
						}
					}
					break;
				}
				case Language.GER:{

					if(useImageText)
					{
						
						if(null!=engImageText)
						{
							engImageText.enabled = false;
						}
						
						if(null!=gerImageText)
						{
							gerImageText.enabled = true;
						}
						
						if(null!=fraImageText)
						{
							fraImageText.enabled = false;
						}
					}
					else
					{
						if(!useComponentText)
						{
							_text.text = ger;
						}
						else
						{
							_text.text = gerComponentText.text;
						}
					}
					break;
				}
				case Language.FRA:{

					if(useImageText)
					{
						
						if(null!=engImageText)
						{
							engImageText.enabled = false;
						}
						
						if(null!=gerImageText)
						{
							gerImageText.enabled = false;
						}
						
						if(null!=fraImageText)
						{
							fraImageText.enabled = true;
						}
					}
					else
					{
						if(!useComponentText)
						{
							_text.text = fra;
						}
						else
						{
							_text.text = fraComponentText.text;
						}
					}
					break;
				}
				// With only three images, Spanish and Italian in image mode show the English image
				// and hide the other two.
				case Language.ESP:{

					if(useImageText)
					{
						
						if(null!=engImageText)
						{
							engImageText.enabled = true;
						}
						
						if(null!=gerImageText)
						{
							gerImageText.enabled = false;
						}
						
						if(null!=fraImageText)
						{
							fraImageText.enabled = false;
						}
					}
					else
					{
						if(!useComponentText)
						{
							_text.text = esp;
						}
						else
						{
							_text.text = espComponentText.text;
						}
					}
					break;
				}
				case Language.ITA:{
					
					if(useImageText)
					{
						
						if(null!=engImageText)
						{
							engImageText.enabled = true;
						}
						
						if(null!=gerImageText)
						{
							gerImageText.enabled = false;
						}
						
						if(null!=fraImageText)
						{
							fraImageText.enabled = false;
						}
					}
					else
					{
						if(!useComponentText)
						{
							_text.text = ita;
						}
						else
						{
							_text.text = itaComponentText.text;
						}
					}
					break;
				}
			}
		}
	}
}
