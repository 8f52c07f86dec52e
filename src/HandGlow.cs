/*
 * Pulses the alpha of the SpriteOutline on the same object while the glow is on, and holds it at 0
 * while the glow is off. StartGlow and StopGlow only flip a flag that Update reads on every frame.
 */
using UnityEngine;
using UnityEngine.Events;

public class HandGlow : MonoBehaviour
{
	private SpriteOutline _spriteOutline;

	private bool IsStartHighlight;

	private Color tempColor;

	private bool fadeIn = true;

	private float myAlpha = 1f;

	public HandGlow()
	{
	}

	private void Start()
	{
		this._spriteOutline = base.gameObject.GetComponent<SpriteOutline>();
		this.myAlpha = this._spriteOutline.color.a;
		this.tempColor = this._spriteOutline.color;
	}

	public void StartGlow()
	{
		this.IsStartHighlight = true;
	}

	public void StopGlow()
	{
		this.IsStartHighlight = false;
	}

	private void Update()
	{
		if (this.IsStartHighlight)
		{
			// Alpha moves by 0.1 per frame and turns around once it passes a bound. Starting from
			// 1 with fadeIn set, the first frame reaches 1.1, and the value then falls back
			// through 1.0 toward about 0.
			if (this.fadeIn)
			{
				this.myAlpha += 0.1f;
				if (this.myAlpha >= 1f)
				{
					this.fadeIn = !this.fadeIn;
				}
			}
			else
			{
				this.myAlpha -= 0.1f;
				if (this.myAlpha <= 0f)
				{
					this.fadeIn = !this.fadeIn;
				}
			}
			this.tempColor.a = this.myAlpha;
		}
		else
		{
			this.tempColor.a = 0f;
		}
		this._spriteOutline.color = this.tempColor;
	}
}
