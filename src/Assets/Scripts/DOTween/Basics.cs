using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour {
	
	public Transform cubeA;
	public Transform cubeB;
	
	
	void Start () {
		// Initializing DOTween without recycling, with safe mode and logging errors only
		DG.Tweening.DOTween.Init(false,true, LogBehaviour.ErrorsOnly);
		
		// Move back and forth
		cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative ().SetLoops (-1, LoopType.Yoyo);

		// Same as above but using DOTween.To
		DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative ().SetLoops (-1, 
			LoopType.Yoyo);

	}
}
