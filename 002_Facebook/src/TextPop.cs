/*
 * Pops up a pooled text message that fades in, stays for existTime seconds, fades out, and then
 * returns to the pool. Update drives the FadeIn and FadeOut steps, while the _Stay coroutine times
 * the pause between them and switches the state to FadeOut.
 */
using System.Collections;

using EZGUI;
using UnityEngine;

public class TextPop : MonoBehaviour{
	
	private enum State{
		Normal,
		FadeIn,
		Stay,
		FadeOut
	}
	
	private SpriteText text;
	private Color alpha0Color;
	private Color color;
	
	private float existTime;
	
	private State state;
	
	private void  Awake(){
		text = GetComponent<SpriteText>();
		// Keeps the text's own colour and zeroes its alpha so each pop begins invisible.
		alpha0Color = text.color;
		alpha0Color.a = 0;
		state = State.Normal;
	}
	
	private void  Start(){
		alpha0Color.a = 0;
	}
	
	public void  Init(string _textContent, float _existTime = 1){
		
		if (gameObject.activeSelf == false) {
			gameObject.SetActive(true);
		
		}
		
		existTime = _existTime;
		
		// 이미 같은 행위가 진행 중 이라면 멈춘다.
		StopAllCoroutines();
		
		state = State.FadeIn;	
		// Places the text at (0, -175, 1).
		transform.position = Vector3.forward - Vector3.up * 175;
		
		text.Text = _textContent;
		color = alpha0Color;
		text.SetColor(color);
	}
	
	public void  Init(string _textContent, float _existTime, Color _color){
		
		if (gameObject.activeSelf == false) {
			gameObject.SetActive(true);
		
		}
		
		existTime = _existTime;
		
		// 이미 같은 행위가 진행 중 이라면 멈춘다.
		StopAllCoroutines();
		
		state = State.FadeIn;
		transform.position = Vector3.forward - Vector3.up * 185;
		
		text.Text = _textContent;
		
		// Uses the caller's colour but takes the starting alpha from alpha0Color.
		_color.a = alpha0Color.a;
		color = _color;
		
		text.SetColor(_color);
		
	}
	
	private void  FadeInUpdate ()
	{
		// Alpha rises by 5 per second, so it reaches 1 in about 0.2 seconds.
		color.a += Time.deltaTime * 5;
		text.SetColor(color);
		
		if (color.a >= 1){
		
			state = State.Stay;
			StartCoroutine(_Stay(existTime));
		}
	}
	
	private void  FadeOutUpdate ()
	{
		// Alpha falls by 2 per second, so fading out takes about 0.5 seconds.
		color.a -= Time.deltaTime * 2;
		text.SetColor(color);
		
		if (color.a <= 0){
			state = State.Normal;
			ObjectPoolManager.destroyPooled(gameObject);
		}
	}
	
	private IEnumerator  _Stay (float _delay)
	{
		yield return new WaitForSeconds(_delay);
		state = State.FadeOut;
	}
	
	private void  Update (){
		
		if (state == State.FadeIn){
			FadeInUpdate();
		}
		else if (state == State.FadeOut){
			FadeOutUpdate();
		}
	}
}
