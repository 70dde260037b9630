/*
 * Draws the controls of a level-editor window for "positive bug" settings, using Unity's
 * immediate-mode GUI, which redraws every control on each call and returns the latest user input.
 * Ticking the top toggle shows a scroll view with a column of icons and 28 checkbox rows. Each
 * checked row shows a probability text field, and rows 12 to 27 also show a count field. Every
 * value is written back to GameEditor fields (PosBugProb, posBugSurprise, posBugSurpriseProb and
 * the per-colour count strings) and kept as raw text. A move-count field and a Back button, which
 * switches the screen flags, are drawn every time.
 */
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{
	/// <summary>
	/// Rect positions here are relative to the area Unity is drawing into. Every widget returns its
	/// current value, and the code assigns that value straight back to the field it read from.
	/// Without that write-back, an edit would be lost on the next GUI call.
	/// </summary>
	private void BugWindow(int windowID)
	{
		// The assignment sits inside the condition, so PosBugProb takes the toggle's new state
		// before it is tested. The scroll view therefore appears on the same call in which the box
		// is ticked. Unticking only stops drawing the rows: the values in posBugSurprise,
		// posBugSurpriseProb and the count fields are left as they were.
		if(PosBugProb = GUI.Toggle(new Rect(0, 5, 170, 20),PosBugProb,"Positive Bug Probablity"))
		{
			// The visible area is 240 by 230 at y 30, and the scrollable content is 400 by 1300,
			// so both a horizontal and a vertical scrollbar can appear. The returned offset is
			// stored back into scrollPosition so the scroll survives between calls. This call must
			// be paired with the EndScrollView below, inside the same branch.
			scrollPosition = GUI.BeginScrollView(new Rect(0,30,240,230),scrollPosition,new Rect(0,0,400,1300));
			// Icons go in a column at x 110 and step down 25 pixels each, starting at y 25 rather
			// than 0. Candy_1 lands at y 25, Candy_7 at 175 and H_Stripe at 275.
			int iconPos = 25;
			// Resources.Load takes a path under a Resources folder and runs again for every icon
			// on every call to this method. The result is cast to Texture2D before drawing.
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_1",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_2",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_3",typeof(Texture2D)));
			iconPos=iconPos+25;				
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_4",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_5",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_6",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_7",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/butterfly",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/bomb-power",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/V_Stripe",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/H_Stripe",typeof(Texture2D)));
			iconPos=iconPos+25;
			// The second increment leaves an empty 25-pixel slot after H_Stripe. As a result
			// Candy_1_Blast is drawn at y 325 instead of 300, and Candy_7_Blast ends up at 475.
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_1_Blast",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_2_Blast",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_3_Blast",typeof(Texture2D)));
			iconPos=iconPos+25;				
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_4_Blast",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_5_Blast",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_6_Blast",typeof(Texture2D)));
			iconPos=iconPos+25;
			GUI.DrawTexture(new Rect(110, iconPos, 20, 20),(Texture2D)Resources.Load("ImagesForCreator/Candy_7_Blast",typeof(Texture2D)));				
			iconPos=iconPos+25;
			
			// Resetting to 0 starts the checkbox column at the top of the scroll content, so it
			// shares vertical space with the icon column drawn above. Row i sits at y 25·i, so the
			// 28th row (index 27) is at y 675.
			iconPos = 0;

			// Each row follows the same pattern: the toggle reads posBugSurprise[i], the result is
			// stored back, and the extra fields appear only while it is checked. The row index
			// matches the array index: 0–7 are the ice-cream colours, 8 is Rainbow, 9 Bomb, 10
			// Stripe V and 11 Stripe H.
			bool tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[0],"Normal Ice cream");
			posBugSurprise[0] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				// The probability is stored as text with at most 3 characters, so "100" fits but
				// "1000" is cut to three. TextField does not limit input to digits, and nothing
				// here parses or range-checks the value.
				posBugSurpriseProb[0] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[0], 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[1],"Blue Ice cream");
			posBugSurprise[1] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[1] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[1], 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[2],"Orange Ice cream");
			posBugSurprise[2] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[2] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[2], 3);
			}				
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[3],"Purple Ice cream");
			posBugSurprise[3] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[3] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[3], 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[4],"Yellow Ice cream");
			posBugSurprise[4] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[4] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[4], 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[5],"Green Ice cream");
			posBugSurprise[5] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[5] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[5], 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[6],"Red Ice cream");
			posBugSurprise[6] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[6] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[6], 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[7],"Pink Ice cream");
			posBugSurprise[7] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[7] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[7], 3);
			}				
			iconPos=iconPos+25;
			// Index 8 completes the first block of twelve rows (0–11), which have a probability
			// field but no count field.
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[8],"Rainbow ");
			posBugSurprise[8] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[8] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[8], 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[9],"Bomb");
			posBugSurprise[9] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[9] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[9], 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[10],"Stripe V");
			posBugSurprise[10] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[10] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[10], 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[11],"Stripe H");
			posBugSurprise[11] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[11] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[11], 3);
			}
			iconPos=iconPos+25;
			// Rows 12 to 19 add a Count label at x 205 and a 3-character field at x 250. Unlike
			// the probability, each count goes into its own named string field rather than an
			// array. Index 12 maps to normalHcCount, and 13 to 19 map to blue, orange, purple,
			// yellow, green, red and pink in that order.
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[12],"Normal HonCom");
			posBugSurprise[12] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[12] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[12], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				// The count is held as unparsed text of up to 3 characters, the same as the
				// probability field in this row.
				normalHcCount = GUI.TextField(new Rect(250, iconPos, 25, 20), normalHcCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[13],"Blue HonCom");
			posBugSurprise[13] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[13] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[13], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				blueHcCount = GUI.TextField(new Rect(250, iconPos, 25, 20), blueHcCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[14],"Orange HonCom");
			posBugSurprise[14] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[14] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[14], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				orangeHcCount = GUI.TextField(new Rect(250, iconPos, 25, 20), orangeHcCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[15],"Purple HonCom");
			posBugSurprise[15] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[15] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[15], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				purpleHcCount = GUI.TextField(new Rect(250, iconPos, 25, 20), purpleHcCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[16],"Yellow HonCom");
			posBugSurprise[16] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[16] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[16], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				yellowHcCount = GUI.TextField(new Rect(250, iconPos, 25, 20), yellowHcCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[17],"Green HonCom");
			posBugSurprise[17] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[17] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[17], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				greenHcCount = GUI.TextField(new Rect(250, iconPos, 25, 20), greenHcCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[18],"Red HonCom");
			posBugSurprise[18] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[18] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[18], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				redHcCount = GUI.TextField(new Rect(250, iconPos, 25, 20), redHcCount, 3);
			}				
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[19],"Pink HonCom");
			posBugSurprise[19] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[19] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[19], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				pinkHcCount = GUI.TextField(new Rect(250, iconPos, 25, 20), pinkHcCount, 3);
			}
			iconPos=iconPos+25;
			// Rows 20 to 27 repeat the count layout for gifts. Index 20 maps to normalGiftCount,
			// and 21 to 27 map to the blue through pink gift count fields in the same colour order
			// as the HonCom rows. The array must have at least 28 elements for index 27 to be
			// valid.
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[20],"Normal Gift");
			posBugSurprise[20] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[20] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[20], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				normalGiftCount = GUI.TextField(new Rect(250, iconPos, 25, 20), normalGiftCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[21],"Blue Gift");
			posBugSurprise[21] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[21] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[21], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				blueGiftCount = GUI.TextField(new Rect(250, iconPos, 25, 20), blueGiftCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[22],"Orange Gift");
			posBugSurprise[22] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[22] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[22], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				orangeGiftCount = GUI.TextField(new Rect(250, iconPos, 25, 20), orangeGiftCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[23],"Purple Gift");
			posBugSurprise[23] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[23] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[23], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				purpleGiftCount = GUI.TextField(new Rect(250, iconPos, 25, 20), purpleGiftCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[24],"Yellow Gift");
			posBugSurprise[24] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[24] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[24], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				yellowGiftCount = GUI.TextField(new Rect(250, iconPos, 25, 20), yellowGiftCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[25],"Green Gift");
			posBugSurprise[25] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[25] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[25], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				greenGiftCount = GUI.TextField(new Rect(250, iconPos, 25, 20), greenGiftCount, 3);
			}
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[26],"Red Gift");
			posBugSurprise[26] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[26] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[26], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				redGiftCount = GUI.TextField(new Rect(250, iconPos, 25, 20), redGiftCount, 3);
			}				
			iconPos=iconPos+25;
			tempPosBugSurprise = GUI.Toggle(new Rect(0, iconPos, 120, 20),posBugSurprise[27],"Pink Gift");
			posBugSurprise[27] = tempPosBugSurprise;
			if(tempPosBugSurprise)
			{
				GUI.Label(new Rect(130, iconPos, 30, 20),"Prob");
				posBugSurpriseProb[27] = GUI.TextField(new Rect(165, iconPos, 25, 20), posBugSurpriseProb[27], 3);
				GUI.Label(new Rect(205, iconPos, 40, 20),"Count");
				pinkGiftCount = GUI.TextField(new Rect(250, iconPos, 25, 20), pinkGiftCount, 3);
			}				
			iconPos=iconPos+25;

			// This closes the scroll area opened at the start of the branch. Anything drawn after
			// it uses the window's own coordinates again, not the scrolled ones.
			GUI.EndScrollView();
		}
		// This sits outside the PosBugProb branch, so the move field and Back button appear
		// whether or not the toggle is checked. At y 300 it is below the scroll view, which ends
		// at y 260 (30 + 230).
		GUI.Label(new Rect(2,300,100,20),"Pos Bug Move:");
		// posBugMove is limited to 2 characters, so at most a two-digit number can be typed. As
		// with the other fields, it stays as text and is not validated here.
		posBugMove    = GUI.TextField(new Rect(90,300,30,20),posBugMove,2);
		// The button returns true only on the call in which it is clicked, so the flag changes
		// below happen once per click.
		if(GUI.Button(new Rect(400,300,80,20), "Back"))
		{	
			// Ten screen flags are reset, and afterwards extraScreen is the only one of them that
			// is true, bugScreen included among those cleared. The rest of this call still runs to
			// completion, since nothing later in the method reads these flags.
			candyScreen = false;
			blockScreen = false;
			moveCandyScreen = false;
			stickScreen = false;
			bugScreen = false;
			diamondScreen = false;
			objectiveScreen = false;
			personScreen = false;
			bigWormScreen = false;	
			extraScreen = true;
		}
	}
}
