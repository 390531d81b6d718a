/*
 * When Photon instantiates a goalkeeper, paints it with player 1's or player 2's texture according
 * to its tag.
 */
using UnityEngine;

public class Goalkeeper : MonoBehaviour
{
	void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		if (gameObject.tag == "Goalkeeper1")
			gameObject.renderer.material.mainTexture = StaticData.controlManager.player1Texture;
		else if (gameObject.tag == "Goalkeeper2")
			gameObject.renderer.material.mainTexture = StaticData.controlManager.player2Texture;
	}
}
