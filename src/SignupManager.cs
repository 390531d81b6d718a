/*
 * Drives the account-creation panel. CreateAccount checks the form locally and, if it passes,
 * starts RequestCreation, which posts the form to the server and reports the reply through the
 * localised message text. On success the new credentials are copied into the login form, and Back
 * returns to login after a one-second pause. On mobile platforms Update slides the panel up while
 * any field has focus and back down otherwise.
 */
using UnityEngine;
using System.Collections;

public class SignupManager : MonoBehaviour 
{
	public GameObject signupPanel;
	public GameObject loginPanel;
	public tk2dUITextInput user;
	public tk2dUITextInput pass;
	public tk2dUITextInput pass2;
	public tk2dUITextInput email;
	public tk2dTextMesh message;

	void Start()
	{
		StaticData.signupManager = this;
	}

	void Back()
	{
		signupPanel.SetActive (false);
		loginPanel.SetActive (true);
		// The version check runs again each time the user returns to the login panel.
		StartCoroutine (StaticData.loginManager.ValidadeVersion ());

		StaticData.mainMenuManager.SetLogin ();
	}

	public void SetFocus()
	{
		user.SetFocus ();
	}

	void CreateAccount()
	{
		// Lengths are counted after trimming, so a name made only of spaces is rejected, as is any
		// name shorter than three characters.
		if (user.Text.Trim ().Length < 3) 
		{
			message.text = StaticData.colorRed + I2.Loc.ScriptLocalization.Get ("USERNAME IS INVALID");
		}
		else if (pass.Text.Trim ().Length < 3) 
		{
			message.text = StaticData.colorRed + I2.Loc.ScriptLocalization.Get ("PASSWORD IS INVALID");
		} 
		else if (pass.Text != pass2.Text) 
		{
			// The passwords are compared untrimmed, so trailing spaces must match exactly.
			message.text = StaticData.colorRed + I2.Loc.ScriptLocalization.Get ("PASSWORD FIELDS MUST BE EQUAL");
		} 
		else 
		{
			StartCoroutine (RequestCreation());
		}

		// Commit is needed for the text mesh to redraw. On the success path it runs after the
		// coroutine's first step and commits the creating-user text again.
		message.Commit ();
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.BB10Player ||
			Application.platform == RuntimePlatform.WP8Player) 
		{
			if(user.IsFocus || pass.IsFocus || pass2.IsFocus || email.IsFocus)
			{
				// Each frame this closes a fraction deltaTime * 5 of the gap to 0.72. At 100 fps
				// deltaTime is 0.01, so t is 0.05 and the panel covers five percent of the
				// remaining distance per frame.
				signupPanel.transform.position = new Vector3 (signupPanel.transform.position.x, Mathf.Lerp (signupPanel.transform.position.y, 0.72f, Time.deltaTime * 5f), signupPanel.transform.position.z);
			}
			else
			{
				signupPanel.transform.position = new Vector3 (signupPanel.transform.position.x, Mathf.Lerp (signupPanel.transform.position.y, 0, Time.deltaTime * 5f), signupPanel.transform.position.z);
			}
		}
	}

	IEnumerator RequestCreation()
	{
		message.text = StaticData.colorBlack + I2.Loc.ScriptLocalization.Get ("CREATING USER");
		message.Commit ();

		WWWForm newForm = new WWWForm ();
		newForm.AddField ("user", user.Text);
		// The password is hashed together with the lowercased username, so the hash does not
		// depend on how the name is capitalised.
		newForm.AddField ("pass", StaticData.md5(pass.Text + user.Text.ToLower()));
		newForm.AddField ("email", email.Text);
		newForm.AddField ("hash", StaticData.hash);

		WWW request = new WWW (StaticData.url + StaticData.urlSignup, newForm);
		yield return request;

		// The server replies with a plain code: 1 means created, 2 means the name is taken, and
		// any other reply is shown as a generic error.
		if (request.text == "1") 
		{
			message.text = StaticData.colorGreen + I2.Loc.ScriptLocalization.Get ("USER CREATED WITH SUCCESS");
			message.Commit ();
			// The plain password is copied into the login form before the signup fields are
			// cleared, so the user does not have to type it again.
			StaticData.loginManager.usernameInput.Text = user.Text;
			StaticData.loginManager.passwordInput.Text = pass.Text;
			user.Text = string.Empty;
			pass.Text = string.Empty;
			email.Text = string.Empty;
			pass2.Text = string.Empty;

			// The pause keeps the success message visible before Back switches panels.
			yield return new WaitForSeconds (1f);

			Back ();
		} 
		else if (request.text == "2") 
		{
			message.text = StaticData.colorRed + I2.Loc.ScriptLocalization.Get ("USERNAME ALREADY EXISTS");
		} 
		else 
		{
			message.text = StaticData.colorRed + I2.Loc.ScriptLocalization.Get ("ERROR ON USER CREATION");
		}
		message.Commit ();
	}



}
