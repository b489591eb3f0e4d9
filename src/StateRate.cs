/*
 * Reports this animator state's normalized time to the GameObject through a SetStateRate message
 * each update, while it is the current state on layer 0, or the incoming state during a
 * transition.
 */
using UnityEngine;

public class StateRate : StateMachineBehaviour {
   
   //Transition智能判断是否在此状态中
	override public void OnStateUpdate(Animator animator,AnimatorStateInfo stateInfo,int layerIndex){
		if (animator.IsInTransition(0)){
			if(animator.GetNextAnimatorStateInfo(0).shortNameHash==stateInfo.shortNameHash)
                animator.gameObject.SendMessage("SetStateRate",stateInfo.normalizedTime);
		}else{
			if(animator.GetCurrentAnimatorStateInfo(0).shortNameHash==stateInfo.shortNameHash)
                animator.gameObject.SendMessage("SetStateRate",stateInfo.normalizedTime);
		}	            
   }	
}
