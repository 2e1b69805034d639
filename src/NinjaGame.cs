/*
 * The slicing game: the pictures are thrown up from the bottom of the screen as targets and fall back. A stroke of
 * the pointer (button held) through a target cuts it, scores a point and throws it again. After value seconds
 * (30 when value is not above 0) the targets and textures are destroyed, the main canvas is shown again and the
 * callback gets the score and true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

public class NinjaGame : MonoBehaviour
{
	private static NinjaGame instance;
	public static NinjaGame Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.FindObjectsOfTypeAll(typeof(NinjaGame))[0] as NinjaGame;
			}
			return instance;
		}
	}

	public RectTransform field;
	public Text scoreText;
	public float targetSize = 150;
	public float gravity = 1000;

	List<RectTransform> targets = new List<RectTransform>();
	List<Vector2> velocities = new List<Vector2>();
	List<Texture2D> textures;
	ParamsMethod callback;
	System.Random random = new System.Random();
	float end;
	int score;
	Vector2 last;

	public void StartGame(int value, ParamsMethod callback, List<Texture2D> textures)
	{
		this.callback = callback;
		this.textures = textures;
		score = 0;
		scoreText.text = "0";
		end = Time.time + (value > 0 ? value : 30);
		gameObject.SetActive(true);
		foreach (Texture2D t in textures)
		{
			GameObject go = new GameObject("target", typeof(RectTransform));
			go.transform.SetParent(field, false);
			go.AddComponent<Image>().CreateSprite(t);
			((RectTransform)go.transform).sizeDelta = new Vector2(targetSize, targetSize);
			targets.Add((RectTransform)go.transform);
			velocities.Add(Vector2.zero);
			Throw(targets.Count - 1);
		}
		last = Input.mousePosition;
	}

	void Throw(int i)
	{
		targets[i].position = new Vector3(random.Next(Screen.width), -targetSize / 2, 0);
		velocities[i] = new Vector2(random.Next(-200, 200), random.Next(1000, 1400));
	}

	void Update()
	{
		Vector2 m = Input.mousePosition;
		for (int i = 0; i < targets.Count; i++)
		{
			velocities[i] += new Vector2(0, -gravity * Time.deltaTime);
			targets[i].position += (Vector3)(velocities[i] * Time.deltaTime);
			if (Input.GetMouseButton(0) && Distance(targets[i].position, last, m) < targetSize / 2)
			{
				score++;
				scoreText.text = score.ToString();
				Throw(i);
			}
			else if (targets[i].position.y < -targetSize && velocities[i].y < 0)
			{
				Throw(i);
			}
		}
		last = m;
		if (Time.time >= end)
			End();
	}

	static float Distance(Vector2 p, Vector2 a, Vector2 b)
	{
		Vector2 ab = b - a;
		float l = ab.x * ab.x + ab.y * ab.y;
		float t = l == 0 ? 0 : Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / l);
		return (p - (a + ab * t)).magnitude;
	}

	void End()
	{
		foreach (RectTransform t in targets)
			Destroy(t.gameObject);
		foreach (Texture2D t in textures)
			Destroy(t);
		targets.Clear();
		velocities.Clear();
		gameObject.SetActive(false);
		StaticElements.Instance.mainCanvas.gameObject.SetActive(true);
		callback((float)score, true);
	}
}
