using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BattleCanvas : MonoBehaviour {
	public Image Noise;
	
	public void StartNoise()
	{
		Color c = Noise.color;
		Noise.color = new Color (c.r, c.g, c.b, 0.01f);
		
		Sequence seq = DOTween.Sequence();
		seq.Append(Noise.DOFade(0.1f, 5f).SetEase(Ease.InSine));
		seq.Append(Noise.DOFade(0.05f, 5f).SetEase(Ease.OutSine));
		seq.SetLoops(-1);
	}
}
