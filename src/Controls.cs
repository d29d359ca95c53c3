/*
 * Immediate-mode menu widgets drawn through CTMain.SpriteBatch and driven by polling Unity mouse
 * input: a dropdown list, click buttons with icon, image, menu and exit variants, a scroll bar
 * whose slider snaps to value slots, and a particle data holder. Each widget expects Update once
 * per frame before Draw, and Update reads CTMain.MousePoint. Each Update here skips input while
 * CTHUD.CurrentMessageBox is set, except buttons marked as message box buttons. Rects are kept in
 * reused fields and recomputed inside accessors on every read. Changes surface as one-frame flags,
 * ValueChanged and WasClicked, which callers must read in the frame they are set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Extensions;

public class DropDownBox{
	
	/// <summary>
	/// The box whose list is open, or null; a click on a box's main area opens it only when this is
	/// null or that same box.
	/// </summary>
	public static DropDownBox OpenBox;
	
	// --- Selection
	int currentSelection;
	
	// --- Sizing
	public SpriteFont Font;
	public Vector2 Position;
	public int Width,Height;
	/// <summary>
	/// Row height, taken from the measured height of "Ig" in the constructor; Height starts at it
	/// and every list row is this tall.
	/// </summary>
	float spacing;
	
	// --- Rects / Vectors
	Rect testRect,rectDownArrow,rectDownArrowFrame,rectBorder;
	Vector2 testVector;
	
	// --- State
	public bool IsOpen;
	/// <summary>
	/// openValueChanged remembers a selection change made while the list is open; valueChanged
	/// turns true for one Update once the box is closed.
	/// </summary>
	bool openValueChanged,valueChanged;
	int oldValue;
	public bool Visible=true;
	
	// --- Entries
	List<string> Entries=new List<string>();
	string nullStr=string.Empty;
	
	// --- Colors
	public Color ColorBack=Color.white,ColorHighlight=CTHUD.cMaroon,ColorHighlightText=Color.white,
		ColorBorder=Color.black,ColorText=Color.black;
	public int BorderWidth=1;
	/// <summary>
	/// Shifts every drawn string 4 pixels right of the box edge.
	/// </summary>
	Vector2 textOffset=new Vector2(4,0);
	
	public DropDownBox(SpriteFont font){
		Font=font;
		spacing=font.MeasureString("Ig").y;
		Height=(int)spacing;
		// Borders are drawn 2 pixels thick on screens narrower than 1280 pixels.
		if(Screen.width<1280)
			BorderWidth=2;
		// Arrow sprite frames are 32x32; RectDownArrowFrame moves x to 32 for the open frame.
		rectDownArrowFrame=new Rect(0,0,32,32);
		// oldValue starts equal to the selection, so the first Update sees no change.
		oldValue=CurrentSelection;
	}
	
	#region Accessors
	public int CurrentSelection{
		get{return currentSelection;}
		// Writes oldValue too, so a change made through this setter does not by itself make Update
		// raise ValueChanged; hover changes in Update do.
		set{currentSelection=oldValue=value;}
	}
	public string CurrentString{
		get{
			// Empty lists yield nullStr; with entries, CurrentSelection must be a valid index or
			// the lookup throws.
			if(Entries.Count>0)
				return Entries[CurrentSelection];
			return nullStr;
		}
	}
	Rect rectMainArea{
		get{
			testRect.x=(int)Position.x;
			testRect.y=(int)Position.y;
			testRect.width=Width;
			testRect.height=Height;
			return testRect;
		}
	}
	Rect rectDropdownArea{
		get{
			testRect.x=(int)Position.x;
			testRect.y=(int)Position.y+Height;
			testRect.width=Width;
			// One spacing row per entry: 5 entries at 18 px spacing give a 90 px tall list.
			testRect.height=(int)spacing*Entries.Count;
			return testRect;
		}
	}
	public Rect RectDownArrow{
		get{
			// A square as wide as the box is tall, at the right end of the main area: a 120 px box
			// at x 10 with Height 20 puts it at x 110.
			rectDownArrow.x=rectMainArea.xMax-Height;
			rectDownArrow.y=rectMainArea.y;
			rectDownArrow.width=rectDownArrow.height=Height;
			return rectDownArrow;
		}
	}
	public Rect RectDownArrowFrame{
		get{
			rectDownArrowFrame.x=IsOpen==true?32:0;
			return rectDownArrowFrame;
		}
	}
	public bool ValueChanged{
		get{return valueChanged;}
	}
	#endregion
	
	public void AddEntry(string str){
		Entries.Add(str);
	}
	/// <summary>
	/// Width becomes the widest measured entry plus buffer, truncated to an int; with no entries it
	/// is just buffer.
	/// </summary>
	public void SetWidthToLongestEntry(int buffer){
		float longest=0;
		foreach(string entry in Entries){
			if(Font.MeasureString(entry).x>longest)
				longest=Font.MeasureString(entry).x;
		}
		Width=(int)longest+buffer;
	}
	public void Update(){
		// Returning here also skips change tracking, so no ValueChanged is reported while hidden
		// or behind a message box.
		if(Visible==false||CTHUD.CurrentMessageBox!=null)
			return;
		
		// --- Hover selection
		if(IsOpen==true&&rectDropdownArea.Contains2(CTMain.MousePoint))
			currentSelection=(int)((CTMain.MousePoint.y-rectDropdownArea.y)/(int)spacing);
		
		// --- Open / Close
		if(Input.GetMouseButtonDown(0)){
			// Only a click on the main area toggles the list, and only if no other box holds
			// OpenBox.
			if(rectMainArea.Contains2(CTMain.MousePoint)&&(OpenBox==null||OpenBox==this)){
				IsOpen=!IsOpen;
				// Opening claims OpenBox and closing releases it.
				OpenBox=IsOpen==true?this:null;
				CTMain.Audio.PlaySound(AudioManager.sndMenuMove,0.5f);
			}else if(IsOpen==true){
				IsOpen=false;
				OpenBox=null;
			}
		}
		
		// --- Value changes are reported once the box closes
		if(oldValue!=currentSelection)
			openValueChanged=true;
		// ValueChanged is true only for the Update in which the box is closed after a change, then
		// false again.
		if(IsOpen==false&&openValueChanged==true){
			valueChanged=true;
			openValueChanged=false;
		}else
			valueChanged=false;
		
		// Stored every frame so the next comparison sees only new changes.
		oldValue=currentSelection;
	}
	public void Draw(){
		if(Visible==false)
			return;
		
		// --- Background
		rectBorder.x=(int)Position.x;
		rectBorder.y=(int)Position.y;
		rectBorder.width=Width;
		rectBorder.height=Height;
		// Fills the main area; when open, a second fill below covers all rows.
		CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectBorder,ColorBack);
		if(IsOpen==true){
			rectBorder.y+=rectBorder.height;
			rectBorder.height=(int)spacing*Entries.Count;
			CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectBorder,ColorBack);
		}
		
		// --- Arrow
		CTMain.SpriteBatch.Draw(CTHUD.texDropdownClick,RectDownArrow,RectDownArrowFrame,CTHUD.cWhite);
		
		// --- Highlight
		if(IsOpen==true){
			rectBorder.x=(int)Position.x;
			// Highlight row y: Position.y 100, Height 20, spacing 20 and selection 2 give 160.
			rectBorder.y=(int)Position.y+Height+CurrentSelection*(int)spacing;
			rectBorder.width=Width;
			rectBorder.height=Height;
			CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectBorder,ColorHighlight);
		}
		
		// --- Border
		rectBorder.x=(int)Position.x;
		rectBorder.y=(int)Position.y;
		rectBorder.width=Width;
		rectBorder.height=BorderWidth;
		// Top edge first, then the bottom edge of the main area, each BorderWidth thick and inside
		// the box.
		CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectBorder,ColorBorder);
		rectBorder.y+=Height-BorderWidth;
		CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectBorder,ColorBorder);
		if(IsOpen==true){
			// When open, the same strip moves down by the list height to close off the bottom of
			// the list.
			rectBorder.y+=(int)spacing*Entries.Count;
			CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectBorder,ColorBorder);
		}
		rectBorder.y=(int)Position.y;
		rectBorder.width=BorderWidth;
		// Left and right edges span the main area plus the list when open.
		rectBorder.height=Height+(IsOpen==true?(int)spacing*Entries.Count:0);
		CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectBorder,ColorBorder);
		rectBorder.x=(int)Position.x+Width-BorderWidth;
		CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectBorder,ColorBorder);
		
		// --- Text
		CTMain.SpriteBatch.DrawString(Font,CurrentString,Position+textOffset,ColorText);
		if(IsOpen==true){
			testVector=Position;
			testVector.y+=spacing;
			// Rows start one spacing below Position; the selected row uses the highlight text
			// color.
			for(int i=0;i<Entries.Count;i++){
				CTMain.SpriteBatch.DrawString(Font,Entries[i],testVector+textOffset,i==CurrentSelection?ColorHighlightText:ColorText);
				testVector.y+=spacing;
			}
		}
	}
	
}
/// <summary>
/// Press and release logic plus drawing shared by every button kind; subclasses set size, textures
/// and sprite frames in their constructors.
/// </summary>
public class CommandButton{
	// --- Click Buttons
	public bool MessageBoxButton,IsSticky,UnstickManually,IsDown,IsFrozen;
	public float Scale=1;
	
	// --- Draw
	bool visible;
	public bool WasClicked;
	
	// --- Vectors / Rects
	Rect rectClickArea;
	internal Rect rectDrawFrameUp,rectDrawFrameDown;
	internal int Width,Height;
	public Vector2 Position;
	internal SpriteFont Font;
	internal Vector2 vecStringPos;
	internal Color ColorText;
	internal Texture2D Texture,TextureLight;
	
	/// <summary>
	/// Holds the runtime class for icon and image buttons; Draw uses it to choose the icon drawing
	/// path.
	/// </summary>
	public Type Type;
	string text=String.Empty;
	static string strNull=String.Empty;	
	Vector2 vecZero=Vector2.zero,vec2=new Vector2(0,2);
	/// <summary>
	/// Set when the mouse button goes down outside this button, so a release over it later is not a
	/// click; cleared once the button is up.
	/// </summary>
	bool locked=false;
	
	#region Accessors
	public bool Visible{
		set{
			// Showing or hiding a button drops any pending click.
			visible=value;
			WasClicked=false;
		}
		get{return visible;}
	}
	internal Rect RectClickArea{
		get{			
			rectClickArea.x=(int)Position.x;
			rectClickArea.y=(int)Position.y;
			// Scales Width and Height from the top-left Position: 32x32 at Scale 1.5 gives 48x48.
			rectClickArea.width=(int)(Width*Scale);
			rectClickArea.height=(int)(Height*Scale);
			return rectClickArea;
		}
	}
	internal string Text{
		set{
			text=value;
			// Centers the text in the unscaled Width by Height box; Font and size must be set
			// before Text is.
			vecStringPos.y=Height/2f-Font.MeasureString(text).y/2f;
			vecStringPos.x=Width/2f-Font.MeasureString(text).x/2f;	
		}
		get{return text;}
	}
	#endregion
	public void ResetWasClicked(){ // Useful for showing menus, so buttons won't automatically register a "click" when a menu's shown
		WasClicked=false;
	}
	public void Update(){
		// Hidden buttons ignore input, and so do buttons other than message box buttons while a
		// visible message box shows.
		if(Visible==false||(CTHUD.CurrentMessageBox!=null&&CTHUD.CurrentMessageBox.Visible==true&&MessageBoxButton==false))
			return;
		
		// Frozen buttons return before WasClicked is cleared, so an earlier click stays reported.
		if(IsFrozen==true)
			return;
				
		// A click lasts one frame: it is cleared at the start of each active Update.
		WasClicked=false;
		
		#region Down When Clicked
		// A normal button clicks on release: a press inside sets IsDown, a release inside raises
		// WasClicked, a release outside cancels.
		if(IsSticky==false){
			
			if(Input.GetMouseButton(0)==false)
				locked=false;
				
			if(Input.GetMouseButtonDown(0)&&RectClickArea.Contains2(CTMain.MousePoint)==false)
				locked=true;	

			if(locked==true)
				return;
	
			#region Left/Right Mouse Button
			if(RectClickArea.Contains2(CTMain.MousePoint)&&Input.GetMouseButtonUp(0)&&IsDown==true){
				IsDown=false;			
				WasClicked=true;	
			}
			if(RectClickArea.Contains2(CTMain.MousePoint)==false&&IsDown==true&&Input.GetMouseButtonUp(0)){
				IsDown=false;			
				WasClicked=false;	
			}			
			if(RectClickArea.Contains2(CTMain.MousePoint)&&Input.GetMouseButtonDown(0)){
				// The click sound plays only when the button goes from up to down.
				if(IsDown==false)
					CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
				IsDown=true;
			}
			#endregion
		}else{ // Stays down (Like sound buttons)
			
			// Sticky buttons toggle on the press itself and report WasClicked on every toggle.
			if(RectClickArea.Contains2(CTMain.MousePoint)&&Input.GetMouseButtonDown(0)){
				if(UnstickManually==false||(UnstickManually==true&&IsDown==false)){
						CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
						IsDown=!IsDown;
						WasClicked=true;	
				}
			}
		}
		#endregion
	}
	public void Unstick(){ // Useful for showing menus, so buttons won't automatically register a "click" when a menu's shown
		WasClicked=false;
		IsDown=false;
	}
	#region Accessors
		public bool IsHighlighted{
			get{
			// Reads the rectClickArea field as last filled by RectClickArea rather than
			// recomputing it.
			if(rectClickArea.Contains2(CTMain.MousePoint)==true)
				return true;
			return false;
		}
	}
	#endregion
	public void Draw(){
		if(Visible==false)
			return;

		#region Type==Command
		// MenuButton and ExitButton leave Type null and draw here: a sprite-sheet frame, lit under
		// the mouse, plus centered text.
		if(Type!=typeof(IconButton)&&Type!=typeof(ImageButton)){
			if(rectClickArea.Contains2(CTMain.MousePoint)==false)
				CTMain.SpriteBatch.Draw(Texture,Position,IsDown==true?rectDrawFrameDown:rectDrawFrameUp,CTHUD.cWhite);
			else
				CTMain.SpriteBatch.Draw(TextureLight,Position,IsDown==true?rectDrawFrameDown:rectDrawFrameUp,CTHUD.cWhite);
			if(Text!=strNull){
				// A black outline is drawn first and the colored text on top; both shift 2 px down
				// while pressed.
				CTMain.CTHUD.DrawOutline(Font,Text,Position+vecStringPos+(IsDown==true?vec2:vecZero),CTHUD.cBlack,1);
				CTMain.SpriteBatch.DrawString(Font,Text,Position+vecStringPos+(IsDown==true?vec2:vecZero),ColorText);
			}
		}
		#endregion Type==Command
		else{		
			// Only IconButton and its subclass ImageButton reach this cast.
			IconButton icon=(IconButton)this;
			#region Draw
			// When up, the highlight texture shows under the mouse and the up texture otherwise;
			// Origin and Scale come from the icon fields.
			if(IsDown==false){
				CTMain.SpriteBatch.Draw(
					rectClickArea.Contains2(CTMain.MousePoint)?icon.TextureHighlight:icon.TextureUp,
					Position,null,CTHUD.cWhite,0,icon.Origin,icon.Scale,SpriteEffects.None,0);
			
			}else
			{
				CTMain.SpriteBatch.Draw(
					icon.TextureDown,
					Position,
					null,CTHUD.cWhite,0,icon.Origin,icon.Scale,SpriteEffects.None,0);
			}
			// The icon is optional and drops by VecOffset while pressed.
			if(icon.TextureIcon!=null)
				CTMain.SpriteBatch.Draw(icon.TextureIcon,Position+(IsDown==true?icon.VecOffset:icon.VecZero),null,CTHUD.cWhite,0,icon.Origin,icon.Scale,SpriteEffects.None,0);
	
			#endregion Draw
		}
	}
}
public class ImageButton:IconButton{

	public ImageButton(Texture2D up,Texture2D down,Texture2D highlight,float scale){
		this.TextureUp=up;
		this.TextureDown=down;
		this.TextureHighlight=highlight;
		this.Scale=scale;
		// GetType returns the runtime class, so Type is ImageButton and Draw takes the icon path
		// with no icon texture.
		Type=base.GetType();
 		// The click area scales Width and Height by Scale through RectClickArea.
 		Width=this.TextureUp.width;	
 		Height=this.TextureUp.height;	
	}
}
public class IconButton:CommandButton{
	public Texture2D TextureIcon,TextureUp,TextureDown,TextureHighlight;
	public Vector2 Origin,VecZero=Vector2.zero,VecOffset=new Vector2(0,2);
	
	public IconButton(){ // Used for IconButton
		
	}	

	public IconButton(Texture2D up,Texture2D down,Texture2D icon){ // Used for IconButton
		TextureUp=up;
		TextureDown=down;
		TextureIcon=icon;
		Type=base.GetType();
		// A fixed 64x64 click area before Scale; this overload leaves TextureHighlight null.
		Width=Height=64;
	}
	public IconButton(Texture2D up,Texture2D down,Texture2D highlight,Texture2D icon,float scale){ // Used for IconButton
		TextureUp=up;
		TextureDown=down;
		TextureIcon=icon;
		TextureHighlight=highlight;
		Scale=scale;
		Type=base.GetType();
		// A fixed 32x32 click area, scaled by Scale in RectClickArea.
		Width=Height=32;
	}
}
public class MenuButton:CommandButton{
	public MenuButton(SpriteFont font,string text,Color color){ // Used for MenuButton
		Font=font;
		Text=text;
		Width=192;
		Height=64;
		ColorText=color;
		Texture=CTHUD.texButtonClick;
		TextureLight=CTHUD.texButtonLight;
		rectDrawFrameUp=new Rect(0,0,Width,Height);
		// Frames stack vertically in the button texture: up at y 0, down at y 64.
		rectDrawFrameDown=new Rect(0,Height,Width,Height);	
		vecStringPos.y=Height/2f-Font.MeasureString(Text).y/2f;
		vecStringPos.x=Width/2f-Font.MeasureString(Text).x/2f;		
	}
}
public class ExitButton:CommandButton{
	public ExitButton(){ // Used for ExitButton
		Width=32;
		Height=32;
		Texture=CTHUD.texExitClick;
		TextureLight=CTHUD.texExitLight;
		rectDrawFrameUp=new Rect(0,0,Width,Height);
		// The down frame sits right of the up frame, at x 32.
		rectDrawFrameDown=new Rect(Width,0,Width,Height);		
	}
}
/// <summary>
/// A track split into equal slots, one per value from MinValue to MaxValue, with a slider that is
/// dragged or clicked into place.
/// </summary>
public class ScrollBar{
	// --- Sizing
	public Rect Area;
	public ScrollBarType Type;
	int currentValue;
	public int MinValue,OutlineWidth=1,OutlineBuffer=4;
	public int Width{ get{ return (int)Area.width; }}
	public int Height{ get{ return (int)Area.height; }}
	public int CurrentValue{ 
		get{ return currentValue; }
		set{ 
			// No clamping to the range or check against Increment: Area.x 100, slider width 20,
			// MinValue 0 and value 3 put the slider at x 160.
			currentValue=value;
			// Places the slider at a whole number of slider widths from the area start, counted
			// from MinValue.
			if(Type==ScrollBarType.Horizontal)
				Slider.x=Area.x+Slider.width*(value-MinValue);
			else
				Slider.y=Area.y+Slider.height*(value-MinValue);
		}
	}
	public int MaxValue=10,Increment=1;
	
	// --- Inputs
	public bool UnderMouseControl;
	
	// --- Parts
	Rect Slider;

	// --- Checks
	int oldValue;
	public bool ValueChanged;

	// --- Rects
	Rect checkSnap,rectTemp;
	
	/// <summary>
	/// Sizing comes before snapping: the slider gets its width, starts at the area origin and snaps
	/// to the MinValue slot.
	/// </summary>
	public ScrollBar(ScrollBarType type,int min,int max,int increment,Rect rect){
		Area=rect;
		Type=type;
		MinValue=min;
		MaxValue=max;
		Increment=increment;
		SetSliderWidth();
		Slider.x=Area.x;
		Slider.y=Area.y;
		SnapSliderPosition();
		oldValue=currentValue;
		// Outlines are drawn 2 pixels thick when the screen area is narrower than 1280 pixels.
		if(CTMain.SCREENAREA.width<1280)
			OutlineWidth=2;
	}
	public void Update(){
		if(CTHUD.CurrentMessageBox!=null)
			return;

		// --- Slider Click and Drag
		if(Input.GetMouseButtonDown(0)&&Slider.Contains2(CTMain.MousePoint))
			UnderMouseControl=true;
		else if(Input.GetMouseButton(0)==false)
			UnderMouseControl=false;
		
		if(UnderMouseControl==true){
			// Dragging adds the raw mouse axis delta each frame, on one axis only.
			if(Type==ScrollBarType.Horizontal)
				Slider.x+=Input.GetAxis("MouseX");
			else
				Slider.y+=Input.GetAxis("MouseY");
			// A horizontal bar only moves on x and a vertical bar only on y, so only that axis's
			// checks come into play.
			if(Slider.x<Area.x)
				Slider.x=Area.x;
			else if(Slider.xMax>Area.xMax)
				Slider.x=Area.xMax-Slider.width;
			else if(Slider.y<Area.y)
				Slider.y=Area.y;
			else if(Slider.yMax>Area.yMax)
				Slider.y=Area.yMax-Slider.height;
		}
		else
			SnapSliderPosition();

		// --- Space Jump
		if(Input.GetMouseButtonDown(0)&&Area.Contains2(CTMain.MousePoint)==true&&Slider.Contains2(CTMain.MousePoint)==false){
			// Walks slider-sized steps from the area start until one covers the mouse: Area.x 100,
			// width 20 and the mouse at x 147 stop at x 140; the next frame's snap sets the value.
			if(Type==ScrollBarType.Horizontal){
				Slider.x=Area.x-Slider.width;
				do{
					Slider.x+=Slider.width;
				}while(Slider.Contains2(CTMain.MousePoint)==false);
				// If the walk ends past the area, the slider goes to the last slot, that of
				// MaxValue.
				if(Area.Contains2(Slider)==false)
					Slider.x=Area.x+Slider.width*(MaxValue-MinValue);
			}else{
				Slider.y=Area.y-Slider.height;
				do{
					Slider.y+=Slider.height;
				}while(Slider.Contains2(CTMain.MousePoint)==false);
				if(Area.Contains2(Slider)==false)
					Slider.y=Area.y+Slider.height*(MaxValue-MinValue);
			}
		}
		
		// True only in the Update where currentValue differs from the previous Update's value.
		if(oldValue!=currentValue)
			ValueChanged=true;
		else
			ValueChanged=false;
		
		oldValue=currentValue;
	}
	/// <summary>
	/// Splits the track into MaxValue-MinValue+1 equal slots: 200 px with values 0 to 9 gives 20 px
	/// slots; call again after changing Area or the range.
	/// </summary>
	public void SetSliderWidth(){
		if(Type==ScrollBarType.Horizontal){
			Slider.width=Area.width/(MaxValue-MinValue+1);
			Slider.height=Area.height;
		}else{
			Slider.height=Area.height/(MaxValue-MinValue+1);
			Slider.width=Area.width;
		}
	}
	public void SnapSliderPosition(){ // Snap slider to fit a defined # of subdivisions
		// Tries slots from MinValue to MaxValue in Increment steps and takes the first whose rect
		// holds the slider's center; if none does, slider and value stay as they are.
		checkSnap.width=Slider.width;
		checkSnap.height=Slider.height;
		checkSnap.x=Area.x;
		checkSnap.y=Area.y;
		
		for(int i=MinValue;i<=MaxValue;i+=Increment){
			if(checkSnap.Contains2(Slider.center)==true){
				Slider=checkSnap;
				currentValue=i;
				break;
			}
			// Slots move by Increment slider sizes each step, so the value and the position
			// advance together.
			if(Type==ScrollBarType.Horizontal)
				checkSnap.x+=Slider.width*Increment;
			else
				checkSnap.y+=Area.height/(MaxValue-MinValue+1)*Increment;
		}
	}
	public void Draw(){
		// Draws only on PC and while no menu transition runs: a medium-gray backing padded by
		// OutlineBuffer, a gray outline, then the slider, darker while dragged or hovered.
		if(CTMain.IsOnPC==true&&CTMain.MenuTransitioning==false){
			// --- Background
			rectTemp.x=Area.x-OutlineBuffer;
			rectTemp.y=Area.y-OutlineBuffer;
			rectTemp.width=Area.width+OutlineBuffer*2;
			rectTemp.height=Area.height+OutlineBuffer*2;			
			CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectTemp,CTHUD.cGrayMedium);
						
			// --- Border
			rectTemp.x=Area.x-OutlineBuffer;
			rectTemp.y=Area.y-OutlineBuffer;
			rectTemp.width=Area.width+OutlineBuffer*2;
			rectTemp.height=OutlineWidth;
			CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectTemp,Color.grey);
			rectTemp.y=Area.yMax+OutlineBuffer;
			CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectTemp,Color.grey);
			rectTemp.y=Area.y-OutlineBuffer;
			rectTemp.width=OutlineWidth;
			rectTemp.height=Area.height+OutlineBuffer*2;
			CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectTemp,Color.grey);
			rectTemp.x=Area.xMax+OutlineBuffer-OutlineWidth;
			CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,rectTemp,Color.grey);

			// --- Slider
			if(UnderMouseControl==true||(Slider.Contains2(CTMain.MousePoint)==true&&CTHUD.CurrentMessageBox==null))
				CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,Slider,CTHUD.cDarkGray);
			else
				CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite,Slider,Color.grey);
		}
	}

}
/// <summary>
/// Plain particle state; the constructor sets nothing, so every field keeps its initializer or
/// default.
/// </summary>
public class Particle{

	// --- Textures
	public Texture2D Texture;
	
	// --- Other Emitters
	public ParticleEmitter ChildEmitter;

	// --- Fading
	public float Transparency;
	
	// --- Rotation
	public float Rotation;
	
	// --- Storage
	public float UniqueSort;
	
	// --- Animation
	public Vector2 Origin;	
	
	public float LifeInSeconds;
	
	// --- Fire
	public Fire FireAttachment;

	public bool IsSolid;
	public Rect BoundingRect;
	public ParticleEmitter ParentEmitter;
	public bool ScheduleRemoval;
	
	public int NumBouncesX,NumBouncesY;
	
	#region Accessors
		public Vector3 Color3{
			get{
				// Copies the color channels.
				color3.x=Color.r;
				color3.y=Color.g;
				color3.z=Color.b;
				// Alpha is left out, and the shared color3 field is refilled on each read.
				return color3;
			}
		}
	#endregion
	
	// --- Properties
	public string Name=string.Empty;
	public Vector2 Position=new Vector2();
	public Vector2 Velocity=new Vector2();
	public Vector2 VelocityNormalized=new Vector2();
	public Color Color=new Color();
	Vector3 color3=new Vector3();
	public float Alpha=1f,Scale=1f;
	public float BoundingRectScale=1;
	public bool AvailableForUse=true;
	public List<LevelObject> ColliderList=new List<LevelObject>();

	// --- Vectors
	public Vector2 centerA=Vector2.zero,
		centerB=Vector2.zero,
		collisionDepth=Vector2.zero,
		CollisionDepth=Vector2.zero,
		LastBounceNormal=Vector2.zero;
	
	public Particle(ParticleEmitter pE){	
	}
}
