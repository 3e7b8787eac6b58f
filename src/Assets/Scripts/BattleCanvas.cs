/*
 * Loops the Noise image's alpha: it is set to 0.01, rises to 0.1 over 5 s, falls to 0.05 over 5 s
 * and repeats forever; a restart kills the previous sequence first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BattleCanvas : MonoBehaviour {
	public Image Noise;
	Sequence noiseSequence;
	
	public void StartNoise()
	{
		Color c = Noise.color;
		Noise.color = new Color (c.r, c.g, c.b, 0.01f);
		
		if (noiseSequence != null) {
			noiseSequence.Kill ();
		}
		Sequence seq = DOTween.Sequence();
		noiseSequence = seq;
		seq.Append(Noise.DOFade(0.1f, 5f).SetEase(Ease.InSine));
		seq.Append(Noise.DOFade(0.05f, 5f).SetEase(Ease.OutSine));
		seq.SetLoops(-1);
	}
}
