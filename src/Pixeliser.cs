/*
 * Pixelates the screen by blitting each frame through shaderMat. Coroutines step the integer start
 * value and write it to the material's _Colonne and _Ligne floats. Static In and Out act on the
 * last Awake or Start instance. They wait delayStart, then run one step every timeBetweenFrame
 * seconds, each step starting the next. In rises from minSize to maxSize and then disables the
 * component. Out falls from maxSize to minSize. When debug is set, each finished ramp starts the
 * opposite one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Pixeliser : MonoBehaviour
{
	private static Pixeliser instance;
	public Material shaderMat;

	public int maxSize = 512;
	public int minSize = 1;

	public float timeBetweenFrame = 0.1f;

	public int start;
	private float startHeuristique = 0f;
	public float delayStart;
	private bool debug;

	void Awake()		{	instance = this;	}

	void Start()		{	instance = this;	}
	
	public static void In()
	{
		// A disabled component gets no OnRenderImage, so enabling comes first for the effect to
		// show.
		instance.enabled = true;
		instance.StartCoroutine(instance.startAnimPixelIn());
	}

	public static void Out()
	{
		instance.enabled = true;
		instance.StartCoroutine(instance.startAnimPixelOut());
	}

	IEnumerator startAnimPixelIn()
	{
		yield return new WaitForSeconds(delayStart);
		start = minSize;
		startHeuristique = 0;
		StartCoroutine(animPixelIn());
	}

	IEnumerator startAnimPixelOut()
	{
		// Yielding a plain value waits one frame.
		yield return instance.enabled;
		yield return new WaitForSeconds(delayStart);

		start = maxSize;
		startHeuristique = 1;
		StartCoroutine(animPixelOut());
	}

	IEnumerator animPixelIn()
	{
		instance.enabled = true;
		yield return new WaitForSeconds(timeBetweenFrame);
		if (start < maxSize - 1)
		{
			// The lerp starts from the current value, so steps compound. With 1 to 512 and
			// timeBetweenFrame 0.1, start goes 1, then 11 (1 + 511 × 0.02), then 31 (11 + 501 ×
			// 0.04).
			start = (int)Mathf.Lerp(start, maxSize, startHeuristique);
			startHeuristique += timeBetweenFrame / 5;
			StartCoroutine(animPixelIn());
		}
		else if (debug)
		{
			StartCoroutine(startAnimPixelOut());
		}
		else
		{
			this.enabled = false;
		}
		shaderMat.SetFloat("_Colonne", start);
		shaderMat.SetFloat("_Ligne", start);
	}

	IEnumerator animPixelOut()
	{
		instance.enabled = true;
		yield return new WaitForSeconds(timeBetweenFrame);
		if (start > minSize)
		{
			// This mirrors the step in animPixelIn. From 512 with the weight at 0.98, start
			// becomes 1 + 511 × 0.98 = 501. Once the weight reaches zero the lerp clamps to
			// minSize.
			start = (int)Mathf.Lerp(minSize, start, startHeuristique);
			startHeuristique -= timeBetweenFrame / 5;
			StartCoroutine(animPixelOut());
		}
		else if (debug)
		{
			StartCoroutine(startAnimPixelIn());
		}
		shaderMat.SetFloat("_Colonne", start);
		shaderMat.SetFloat("_Ligne", start);
	}


	void Update()
	{
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit(src, dest, shaderMat);
	}
}
