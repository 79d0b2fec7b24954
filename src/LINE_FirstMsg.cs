/*
 * Lays out a start button and two link buttons, and shows or hides them together with a plate.
 * Init must run before the buttons can animate. Pressing start raises a flag that callers read
 * through IsEnd.
 */
using UnityEngine;

public class LINE_FirstMsg : MonoBehaviour {

	public ButtonGUI btnStart;
	public ButtonGUI btnPolicy;
	public ButtonGUI btnRules;
	public PlateGUI plate;

	bool is_end = false;

	Vector2 pos_start = Vector2.zero;

	public void Init () {
		pos_start.x = Screen.width * 0.5f;
		pos_start.y = Screen.height * 0.5f;

		// Layout is tuned for height/width 0.5. On a taller screen such as 1280x720, scale is
		// 0.889, shrinking sizes and vertical offsets: the start button becomes 480 px wide at y
		// 539. On a wider screen scale stays 1 and scaleScreen below 1 pulls the horizontal
		// offsets in.
		float org_aspect = 0.5f;
		float real_aspect = (float)Screen.height / (float)Screen.width;
		
		float scale = org_aspect / real_aspect;
		float scaleScreen = 1.0f;
		
		if(scale > 1.0f)
		{
			scaleScreen = 1.0f / scale;
			scale = 1.0f;
		}	
		
		// はじめあそぶ
		float btn_size = Screen.height * 0.75f;
		btn_size *= scale;
		pos_start.y = Screen.height * 0.5f + Screen.height * 0.28f * scale;
		
		// Aspect must be set before Init, which uses it to build the hit rect.
		btnStart.aspect = 0.2857143f;
		btnStart.Init(pos_start,
			btn_size,
			PushBtn_Start);
		
		// ポリシー
		btn_size = Screen.height * 0.65f;
		btn_size *= scale;
		
		pos_start.x = Screen.width * 0.5f + Screen.width * 0.095f * scaleScreen;
		pos_start.y = Screen.height * 0.5f
			+ Screen.height * 0.1f * scale;
		
		btnPolicy.aspect = 0.18604651f;
		btnPolicy.Init(pos_start,
			btn_size,
			PushBtn_Policy);

		//ルール
		btn_size = Screen.height * 0.3f;
		btn_size *= scale;
		
		pos_start.x = Screen.width * 0.5f - Screen.width * 0.175f * scaleScreen;
		pos_start.y = Screen.height * 0.5f
			+ Screen.height * 0.1f * scale;
		
		btnRules.aspect = 0.4f;
		btnRules.Init(pos_start,
			btn_size,
					 PushBtn_Rules);
	}

	public void SetButtonAppearFlag(bool flag)
	{
		plate.SetAppearFlag(flag);
		btnStart.SetAppearFlag(flag);
		btnPolicy.SetAppearFlag(flag);
		btnRules.SetAppearFlag(flag);
	}
	
	public bool IsEnd()
	{
		return is_end;
	}

	public void PushBtn_Policy()
	{
		Application.OpenURL("http://line.naver.jp/app/line_rules/ja/");
	}

	public void PushBtn_Rules()
	{
		Application.OpenURL("https://kids.line.naver.jp/terms/ja/");
	}

	public void PushBtn_Start()
	{
		is_end = true;
	}
}
