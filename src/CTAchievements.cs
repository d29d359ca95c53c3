using UnityEngine;
using Extensions;

/// <summary>
/// The achievements screen: a grid of the 24 achievement icons, locked or unlocked, and beside it the picture of the
/// achievement picked with the mouse or the arrow keys. Escape or the back message returns to the main menu.
/// </summary>
public class CTAchievements
{
	/// <summary>An empty menu that carries this screen through the menu transitions.</summary>
	public static MenuSystem decoyMenu;

	/// <summary>
	/// Maps an achievement, by its HUD texture index (the storefront number minus one), to the
	/// PlayerStoredInfo.SpecialUnlocked slot that AchievementManager records it in.
	/// </summary>
	public int[] TexToSave = { 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 22, 0, 1, 2, 3, 4, 5, 17, 18, 19, 20, 21, 23 };

	/// <summary>The achievements the demo can earn: dragging a critter and the first two special levels.</summary>
	private static readonly int[] DemoAchievements = { 1, 12, 13 };

	private const int Count = 24;
	private const int Columns = 6;
	private const float Cell = 80f;

	private Message msgBack;
	private Rect[] rectIcons = new Rect[Count];
	private int selection;

	public CTAchievements()
	{
		decoyMenu = new MenuSystem(0);
		decoyMenu.OffsetX = CTMain.TITLESAFEAREA.x + 64f;
		decoyMenu.StaticList = true;

		msgBack = new Message("[Es] Previous Menu  ", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
		msgBack.MakeClickable(CTHUD.cPink);
		CTHUD.AddMessage(msgBack);

		for (int i = 0; i < Count; i++)
			rectIcons[i] = new Rect(decoyMenu.OffsetX + (i % Columns) * Cell, CTMain.TITLESAFEAREA.y + 208f + (i / Columns) * Cell, 64f, 64f);
	}

	public static bool IsAchievementInDemo(int id)
	{
		return !GuideLink.IsDemo || System.Array.IndexOf(DemoAchievements, id) >= 0;
	}

	public bool IsUnlocked(int id)
	{
		return CTMain.PlayerInfo.SpecialUnlocked[TexToSave[id]];
	}

	public void Init()
	{
		selection = 0;
	}

	public void Update()
	{
		decoyMenu.Update();
		msgBack.Visible = true;
		if (decoyMenu.Transitioning)
			return;

		if (CTMain.MousePoint.x != CTMain.OldMousePoint.x || CTMain.MousePoint.y != CTMain.OldMousePoint.y)
		{
			for (int i = 0; i < Count; i++)
				if (rectIcons[i].Contains2(CTMain.MousePoint))
					selection = i;
		}
		if (Input.GetKeyDown(KeyCode.RightArrow))
			selection = (selection + 1) % Count;
		if (Input.GetKeyDown(KeyCode.LeftArrow))
			selection = (selection + Count - 1) % Count;
		if (Input.GetKeyDown(KeyCode.DownArrow))
			selection = (selection + Columns) % Count;
		if (Input.GetKeyDown(KeyCode.UpArrow))
			selection = (selection + Count - Columns) % Count;

		if (msgBack.WasClicked || Input.GetKeyDown(KeyCode.Escape))
		{
			CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
			CTMain.CTMainMenu.MainMenu.ResetPosition();
			InputManager.StoreInputStates();
			CTMain.StartMenuTransition(ref decoyMenu, ref CTMain.CTMainMenu.MainMenu, GameState.MainMenu);
		}
	}

	public void Draw()
	{
		CTMain.BeginSpriteBatch();
		CTMain.SpriteBatch.Draw(CTHUD.texTitleAchievements, CTHUD.vecTitlePos, null, CTHUD.cWhite, 0f, CTHUD.vecTitleOrigin, 1f, SpriteEffects.None, 1f);

		Rect rect;
		for (int i = 0; i < Count; i++)
		{
			rect = rectIcons[i];
			rect.x += decoyMenu.TransitionOffset.x;
			if (!IsAchievementInDemo(i))
			{
				CTMain.SpriteBatch.Draw(CTHUD.texAchievementLock, rect, CTHUD.cDarkGray);
				continue;
			}
			CTMain.SpriteBatch.Draw(CTHUD.texAchievementIcon[i], rect, IsUnlocked(i) ? CTHUD.cWhite : CTHUD.cDarkGray);
			if (!IsUnlocked(i))
				CTMain.SpriteBatch.Draw(CTHUD.texAchievementLock, rect, CTHUD.cGray);
			if (i == selection)
				CTMain.SpriteBatch.Draw(CTHUD.texAchievementGlow, new Rect(rect.x - 8f, rect.y - 8f, rect.width + 16f, rect.height + 16f), CTHUD.cWhite);
		}

		// The picture is 512 pixels wide, drawn from its top centre, and ends 64 pixels inside the safe area.
		Vector2 picture = new Vector2(CTMain.TITLESAFEAREA.xMax - 320f + decoyMenu.TransitionOffset.x, rectIcons[0].y);
		if (!IsAchievementInDemo(selection))
			CTMain.SpriteBatch.Draw(CTHUD.texUnavailable, picture, null, CTHUD.cWhite, 0f, new Vector2(256f, 0f), 1f, SpriteEffects.None, 0f);
		else
			CTMain.SpriteBatch.Draw(CTHUD.texAchievement[selection], picture, null, IsUnlocked(selection) ? CTHUD.cWhite : CTHUD.cGray, 0f, new Vector2(256f, 0f), 1f, SpriteEffects.None, 0f);
		CTMain.SpriteBatch.End();
	}
}
