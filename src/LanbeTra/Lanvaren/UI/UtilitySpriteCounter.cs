/*
 * Displays the magnitude of an integer on up to four Image slots using a sprite table where
 * indexes 0-9 are the digits and index 10 fills unused slots. Digits are left-aligned: the leading
 * digit always goes into digit1000 and later slots get index 10, so 42 shows as 4, 2, then two
 * fillers. Values that don't fit, or that need more slots than digitCount allows, show 9999.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTra.Lanvaren.UI
{
	public class UtilitySpriteCounter : MonoBehaviour
	{

		public Image digit1000;
		
		public Image digit0100;

		public Image digit0010;

		public Image digit0001;

		public int digitCount = 4;
		
		/// <summary>
		/// Must hold at least 11 sprites, since index 10 is read for every unused slot.
		/// </summary>
		public Sprite[] digits;
		

		/// <summary>
		/// Starts as a single 0 in the first slot with fillers after it, the same as SetCounter(0).
		/// </summary>
		public void Awake()
		{
			if(digit1000!=null)
			{
				digit1000.sprite = digits[0];
			}

			if(digit0100!=null)
			{
				digit0100.sprite = digits[10];
			}

			if(digit0010!=null)
			{
				digit0010.sprite = digits[10];
			}

			if(digit0001!=null)
			{
				digit0001.sprite = digits[10];
			}

		}
		
		
		public void SetCounter(int number)
		{
			// -1 marks a slot with no digit and is drawn with the filler sprite.
			int thou = -1;
			int hund = -1;
			int ten = -1;
			int one = -1;
			
			// The sign is dropped, so -7 displays like 7.
			int tmp = Mathf.Abs (number);
			
			// digitCount is a cap checked per branch: with digitCount 2, the value 150 skips the
			// three- and four-digit branches and shows 9999; with digitCount 0 every value does.
			if(tmp==0&&digitCount>0)
			{
				thou = 0;
			}
			else if(tmp<10&&digitCount>0)
			{
				thou = tmp;
			}
			else if(tmp<100&&digitCount>1)
			{
				thou = tmp / 10;
				
				hund = tmp % 10;
			}
			else if(tmp<1000&&digitCount>2)
			{
				thou = tmp / 100;
				
				// e.g. 347: thou 3, rest1 47, hund 4, ten 7, leaving one at -1, so the slots read
				// 3, 4, 7, filler.
				int rest1 = tmp - (thou*100);
				
				hund = rest1/10;
				
				ten = rest1 - (hund*10);
				
			}
			else if(tmp<10000&&digitCount>3)
			{
				// e.g. 2058: thou 2, rest2 58, hund 0, rest1 58, ten 5, one 8.
				thou = tmp / 1000;
				
				int rest2 = tmp - (thou*1000);
				
				hund = rest2/100;
				
				int rest1 = rest2 - (hund*100);
				
				ten = rest1/10;
				
				one = rest1 - (ten*10);
			}
			else
			{
				//Overload
				thou = 9;
				
				hund = 9;
				
				ten = 9;
				
				one = 9;
			}
			
			// Each switch maps a value d in 0-9 to digits[d] and -1 to digits[10]; a slot whose
			// Image is null is skipped.
			if(digit1000!=null)
			{
				switch(thou)
				{
					case 0:{
						digit1000.sprite = digits[0];
						break;
					}
					case 1:{
						digit1000.sprite = digits[1];
						break;
					}
					case 2:{
						digit1000.sprite = digits[2];
						break;
					}
					case 3:{
						digit1000.sprite = digits[3];
						break;
					}
					case 4:{
						digit1000.sprite = digits[4];
						break;
					}
					case 5:{
						digit1000.sprite = digits[5];
						break;
					}
					case 6:{
						digit1000.sprite = digits[6];
						break;
					}
					case 7:{
						digit1000.sprite = digits[7];
						break;
					}
					case 8:{
						digit1000.sprite = digits[8];
						break;
					}
					case 9:{
						digit1000.sprite = digits[9];
						break;
					}
					case -1:{
						digit1000.sprite = digits[10];
						break;
					}
				}
			}

			if(digit0100!=null)
			{
				switch(hund)
				{
					case 0:{
						digit0100.sprite = digits[0];
						break;
					}
					case 1:{
						digit0100.sprite = digits[1];
						break;
					}
					case 2:{
						digit0100.sprite = digits[2];
						break;
					}
					case 3:{
						digit0100.sprite = digits[3];
						break;
					}
					case 4:{
						digit0100.sprite = digits[4];
						break;
					}
					case 5:{
						digit0100.sprite = digits[5];
						break;
					}
					case 6:{
						digit0100.sprite = digits[6];
						break;
					}
					case 7:{
						digit0100.sprite = digits[7];
						break;
					}
					case 8:{
						digit0100.sprite = digits[8];
						break;
					}
					case 9:{
						digit0100.sprite = digits[9];
						break;
					}
					case -1:{
						digit0100.sprite = digits[10];
						break;
					}
				}
			}

			if(digit0010!=null)
			{
				switch(ten)
				{
					case 0:{
						digit0010.sprite = digits[0];
						break;
					}
					case 1:{
						digit0010.sprite = digits[1];
						break;
					}
					case 2:{
						digit0010.sprite = digits[2];
						break;
					}
					case 3:{
						digit0010.sprite = digits[3];
						break;
					}
					case 4:{
						digit0010.sprite = digits[4];
						break;
					}
					case 5:{
						digit0010.sprite = digits[5];
						break;
					}
					case 6:{
						digit0010.sprite = digits[6];
						break;
					}
					case 7:{
						digit0010.sprite = digits[7];
						break;
					}
					case 8:{
						digit0010.sprite = digits[8];
						break;
					}
					case 9:{
						digit0010.sprite = digits[9];
						break;
					}
					case -1:{
						digit0010.sprite = digits[10];
						break;
					}
				}
			}

			if(digit0001!=null)
			{
				switch(one)
				{
					case 0:{
						digit0001.sprite = digits[0];
						break;
					}
					case 1:{
						digit0001.sprite = digits[1];
						break;
					}
					case 2:{
						digit0001.sprite = digits[2];
						break;
					}
					case 3:{
						digit0001.sprite = digits[3];
						break;
					}
					case 4:{
						digit0001.sprite = digits[4];
						break;
					}
					case 5:{
						digit0001.sprite = digits[5];
						break;
					}
					case 6:{
						digit0001.sprite = digits[6];
						break;
					}
					case 7:{
						digit0001.sprite = digits[7];
						break;
					}
					case 8:{
						digit0001.sprite = digits[8];
						break;
					}
					case 9:{
						digit0001.sprite = digits[9];
						break;
					}
					case -1:{
						digit0001.sprite = digits[10];
						break;
					}
				}
			}
		}
	}
}
