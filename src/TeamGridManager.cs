/*
 * Lays out one button per texture in a row under this object. Each frame it picks, as the chosen
 * team, the texture name of the BotaoMenu-tagged object nearest the waypoint, but skips that pick
 * for one frame after OnScroll. It also shows the enemy button only while player 2 is ready, and
 * sets or reads that button's texture by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamGridManager : MonoBehaviour
{
		public GameObject item;
		public GameObject botao;
		public List<Texture2D> textures = new List<Texture2D>();
		float prevPosition = 0;
		private float moveQuantity = 0.38f;
		public string teamChosen = "alemanha";
		public GameObject enemyButton;

		public tk2dUIScrollableArea scroll;
		bool isScrolling = false;
		public GameObject waypoint;
		public tk2dTextMesh teamName;
		// Use this for initialization
		void Start ()
		{


				foreach (Texture2D texture in textures) {
		
					
			
						GameObject button = (GameObject)Instantiate (item);
						GameObject teamButton = (GameObject)Instantiate (botao);
						teamButton.transform.position = button.transform.position;
						teamButton.transform.parent = button.transform;

						button.transform.position = transform.position;
						button.transform.parent = transform;
						button.transform.localScale = new Vector3 (0.003f, 0.003f, 0.003f);
						// Each new button is moved along x by the running offset, so the first
						// three textures sit at 0, 0.38 and 0.76.
						button.transform.Translate (prevPosition, 0, 0);

			
						prevPosition += moveQuantity;
						teamButton.renderer.material.mainTexture = texture;
				}
		}

		public void SetEnemyButton (string textureName)
		{
				foreach (Texture2D texture in textures) {
						// If no texture name matches, the enemy button keeps its texture; if
						// several match, the last one wins.
						if (texture.name == textureName) {
								
								enemyButton.renderer.material.mainTexture = texture;		
				
						}
				}
		}

		public string GetEnemyButton ()
		{
				return enemyButton.renderer.material.mainTexture.name;			
		}
	

		// Update is called once per frame
		void Update ()
		{

				if (StaticData.roomManager.isPlayer2Ready) {
						enemyButton.renderer.enabled = true;
				} else {
						enemyButton.renderer.enabled = false;
				}
		
				// A scroll call suppresses the nearest-button pick for one frame, then the flag
				// clears and selection resumes.
				if (isScrolling) {
						isScrolling = false;
				} else {
						VerifyClosest ();
				}
		}

		public string getTeamChosen ()
		{
				return teamChosen;
		}


		
		private void VerifyClosest ()
		{
				// Only buttons closer than this bound can be chosen, and an equal distance keeps
				// the earlier button.
				float closestPos = 99999;
				GameObject closestGameObj = null;
		
				GameObject[] buttons = GameObject.FindGameObjectsWithTag ("BotaoMenu");
				foreach (GameObject g in buttons) {
			
						if (Vector3.Distance (g.transform.position, waypoint.transform.position) < closestPos) {
								closestPos = Vector3.Distance (g.transform.position, waypoint.transform.position);
								closestGameObj = g;
				
						}
				}
		
				teamChosen = closestGameObj.renderer.material.mainTexture.name;
		teamName.text = closestGameObj.renderer.material.mainTexture.name;
		teamName.Commit();

		}

		public void OnScroll ()
		{
				isScrolling = true;
		}
}
