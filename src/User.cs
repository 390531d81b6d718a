/*
 * Serializable record of a player's id, name, score, coins and formation; the constructor leaves
 * formation at 0 until ChangeFormation sets it.
 */
using System;
using UnityEngine;

[Serializable]
public class User {
	public int id;
	public string user;
	public int score;
	public int coins;
	public int formation;

	public User(int id,string user, int score, int coins){
		this.id = id;
		this.user = user;
		this.score = score;
		this.coins = coins;
	}

	public void ChangeFormation(int newFormation){
		formation = newFormation;
	}
	
	public int getFormation() {
		return formation;
	}

	public int getId(){
		return id;
	}

	public string getUser(){
		return user;
	}

	public int getScore(){
		return score;
	}

	public int getCoins(){
		return coins;
	}
}
