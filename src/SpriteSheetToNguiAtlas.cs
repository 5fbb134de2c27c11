/*
 * Reads a sprite meta file from the working directory and rewrites each sprite entry as an outer
 * rect and an inner rect block, logging the text rather than saving it. Fields arrive on separate
 * lines, so x, y and width are held in locals until the height line, which writes the outer rect
 * with y flipped against a 2048-pixel height. The border line then writes the inner rect. Each
 * entry must list name, x, y, width, height and border in that order.
 */
using UnityEngine;
using System.IO;

public class SpriteSheetToNguiAtlas : MonoBehaviour
{

		// Use this for initialization
		void Start ()
		{
				StreamReader reader = new StreamReader ("Atlas2.png.meta");
				string text = reader.ReadToEnd ();
				reader.Close ();

				string result = string.Empty;
				// Drops everything before the first sprite entry; throws if no entry exists.
				text = text.Substring (text.IndexOf ("- name:"));

				string frameName = text.Substring ("- name:".Length, text.IndexOf (System.Environment.NewLine) - "- name:".Length);
				string xPosLine = string.Empty;
				string yPosLine = string.Empty;
				int xPos = 0;
				int yPos = 0;
				int width = 0;
				string widthLine = string.Empty;
				string heightLine = string.Empty;
				string xPosString1 = string.Empty;
				string yPos1 = string.Empty;
				string width1 = string.Empty;

				// Each pass consumes one line; the loop ends once no y field remains.
				while (text.Contains("y:")) {
						string line = text.Substring (0, text.IndexOf (System.Environment.NewLine));
						text = text.Substring (text.IndexOf (System.Environment.NewLine) + System.Environment.NewLine.Length);

						if (line.Contains ("- name:")) {
								frameName = line.Substring ("- name:".Length);
								result += "  - name:" + frameName + System.Environment.NewLine;
								result += "    outer:" + System.Environment.NewLine;
								result += "      serializedVersion: 2" + System.Environment.NewLine;
						}

						// Pivot and border lines also contain an x key and are excluded. Substring
						// keeps the key, so the line can later be re-emitted with a replaced
						// number.
						if (line.Contains ("x:") && !line.Contains ("pivot") && !line.Contains ("border")) {
								xPosLine = line.Substring ("x:".Length);
								xPosString1 = xPosLine.Replace ("x:", string.Empty).Replace (" ", string.Empty);
								result += xPosLine + System.Environment.NewLine;
								xPos = int.Parse (xPosString1);
						}

						if (line.Contains ("y:") && !line.Contains ("pivot") && !line.Contains ("border")) {
								yPosLine = line.Substring ("y:".Length);
								yPos1 = yPosLine.Replace ("y:", string.Empty).Replace (" ", string.Empty);
						}

						if (line.Contains ("width:")) {
								widthLine = line.Substring ("width:".Length);
								width1 = widthLine.Replace ("width:", string.Empty).Replace (" ", string.Empty);
								width = int.Parse (width1);
						}

						if (line.Contains ("height:")) {
								heightLine = line.Substring ("height:".Length);
								string height1 = heightLine.Replace ("height:", string.Empty).Replace (" ", string.Empty);
								int height = int.Parse (height1);
								// Flips y to a top-left origin: y 100 with height 50 gives 2048 -
								// 100 - 50 = 1898.
								yPos = 2048 - int.Parse (yPos1) - height;

								result += yPosLine.Replace (yPos1, yPos.ToString ()) + System.Environment.NewLine;
								result += "    " + widthLine + System.Environment.NewLine;
								result += "     " + heightLine + System.Environment.NewLine;
								result += "    inner:" + System.Environment.NewLine;
								result += "      serializedVersion: 2" + System.Environment.NewLine;
						}

						if (line.Contains ("border:")) {
								// Left inset is the border's x component and right inset its z
								// component. For x 10, width 40, left 4, right 6, the inner rect
								// gets x 14 and width 30; y and height are copied from the outer
								// rect.
								string sleft = line.Substring (line.IndexOf ("x: ") + "x: ".Length, line.IndexOf (",") - (line.IndexOf ("x: ") + "x: ".Length)).Replace (" ", string.Empty);
								line = line.Substring (line.IndexOf ("z"));
								int left = int.Parse (sleft);
								int xPos2 = xPos + left;

								string sright = line.Substring (line.IndexOf ("z: ") + "z: ".Length, line.IndexOf (",") - (line.IndexOf ("z: ") + "z: ".Length)).Replace (" ", string.Empty);
								line = line.Substring (line.IndexOf (",") + ",".Length);
								int right = int.Parse (sright);


								int width2 = width - left - right;

								result += xPosLine.Replace (xPosString1, xPos2.ToString ()) + System.Environment.NewLine;
								result += yPosLine.Replace (yPos1, yPos.ToString ()) + System.Environment.NewLine;
								result += "    " + widthLine.Replace (width1, width2.ToString ()) + System.Environment.NewLine;
								result += "     " + heightLine + System.Environment.NewLine;
								result += "    rotated: 0" + System.Environment.NewLine;
								result += "    paddingLeft: 0" + System.Environment.NewLine;
								result += "    paddingRight: 0" + System.Environment.NewLine;
								result += "    paddingTop: 0" + System.Environment.NewLine;
								result += "    paddingBottom: 0" + System.Environment.NewLine;

								// Jumps to the next entry, skipping any remaining fields of this
								// one.
								if (text.Contains ("- name:")) {
										text = text.Substring (text.IndexOf ("- name:"));
								}
						}

				}
				Debug.Log (result);
		}
}
