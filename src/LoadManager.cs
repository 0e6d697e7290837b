/*
 * Runs a one-shot loading screen as a per-frame state machine: fade in from black, start the
 * effect resource load once the fade ends, poll until it finishes, darken a UI texture to black,
 * show a loading prefab, then load the Title scene. The coroutine sets mLoaded, which the Wait
 * state polls each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;


public class LoadManager:MonoBehaviour
{
	enum State
	{
		None,
		FadeIn,
		Init,
		Wait,
		Fade,
		End,
	}

	State mState;
	bool mLoaded;
	float StartTime;
	
	UILabel m_LoadTimeLabel;

	EffectLoadManager m_EffectLoadMng;
	FadeManager mFadeMng;
	
	UITexture mTexture;
	GameObject mLoadingObj;
	
	void Start()
	{
		m_EffectLoadMng = EffectLoadManager.Instance;
		m_EffectLoadMng.FirstLoadInit();
		
		mFadeMng = FadeManager.Instance;
		mTexture = GameObject.Find("UI/Camera/Anchor/Panel/Texture").GetComponent<UITexture>();
		mFadeMng.StartBlackFadeOut(0.0f);
		mState = State.FadeIn;
	}
	
	//-----------------------------------------------
	// Update
	//-----------------------------------------------
	void Update()
	{
		switch (mState) 
		{
		case State.None:
			break;
				
		// Starts a one-second fade and moves on at once; Init then waits until IsFade reports
		// false before loading begins.
		case State.FadeIn:
			{
				mFadeMng.StartBlackFadeIn (1.0f);
				mState = State.Init;
			}
			break;

		case State.Init:
			{
				if (!mFadeMng.IsFade())
				{
					_StartLoad();
					mState = State.Wait;
				}
			}
			break;

		case State.Wait:
			{
				if (LoadFinish())
				{
					mState = State.Fade;
				}
				else
				{
					LoadInfoUpdate();
				}
			}
			break;

		case State.Fade:
			{
				Color mColor = mTexture.color;
				
				// Each frame subtracts 10/255 from every color channel, leaving alpha unchanged; a
				// channel starting at 1.0 is still 5/255 after 25 frames and is clamped to zero on
				// the 26th.
				mColor -= new Color(10.0f/255.0f,10.0f/255.0f,10.0f/255.0f,0.0f);
				
				if(mColor.r < 0.0f)
				{
					mColor.r = 0.0f;
				}

				if(mColor.b < 0.0f)
				{
					mColor.b = 0.0f;
				}

				if(mColor.g < 0.0f)
				{
					mColor.g = 0.0f;
				}

				mTexture.color = mColor;

				if(mTexture.color == new Color(0.0f,0.0f,0.0f))
				{
					mState = State.End;

					mLoadingObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/UI/Loading"));
					
					mLoadingObj.transform.parent = GameObject.Find("UI/Camera/Anchor/Panel").gameObject.transform;
					mLoadingObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
					mLoadingObj.transform.localPosition = new Vector3(250.0f,-200.0f,0.0f);
					
					LoadingItemManager itemMng = mLoadingObj.GetComponent<LoadingItemManager>();
					itemMng.Initailize();
					
					mLoadingObj.SetActive(true);
				}
			}
			break;

		case State.End:
			{
				Application.LoadLevel("Title");
				// Switching to None keeps LoadLevel from being called again on later frames.
				mState = State.None;
			}
			break;
		}
	}
	
	//-----------------------------------------------
	// メインゲームデータロード
	//-----------------------------------------------
	void _StartLoad()
	{
		StartTime = Time.realtimeSinceStartup;
		StartCoroutine(_Initialize());
	}
	
	private IEnumerator _Initialize()
	{
		// mLoaded becomes true only after the ResourcesLoad coroutine has finished.
		yield return StartCoroutine(m_EffectLoadMng.ResourcesLoad());

		mLoaded = true;
	}

	bool LoadFinish()
	{
		return mLoaded;
	}
	
	//-----------------------------------------------
	// ロード情報アップデート
	//-----------------------------------------------
	void LoadInfoUpdate()
	{
	}
}
