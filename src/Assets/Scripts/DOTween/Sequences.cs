using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour {
	
	public Transform target;
	
	void Start() {
		// Create a sequence that moves, rotates and scales the target
		// while sliding it along X, then plays it back and forth 4 times.
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(target.DOMoveY(2, 1));
		mySequence.Join(target.DORotate(new Vector3(0,135,0), 1));
		mySequence.Append(target.DOScaleY(0.2f, 1));
		// Duration(true) is read before SetLoops, so it is 2 s (two appended 1 s steps). The X
		// slide starting at 0 spans the whole sequence.
		mySequence.Insert(0, target.DOMoveX (4, mySequence.Duration(true)).SetRelative());
		// Four yoyo loops play forward, back, forward, back.
		mySequence.SetLoops(4, LoopType.Yoyo);
	}
}
