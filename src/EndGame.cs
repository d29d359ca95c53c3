/*
 * Menu action that quits the application when Init is invoked.
 */
using UnityEngine;

public class EndGame : MenuAction {

	public override void Init (){
		Application.Quit(); 
	}
}
