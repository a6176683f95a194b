/*
 * Animator state behaviours that pass menu animation states on to the menu component of the
 * animated object. The close state calls OnMenuClose on enter and OnMenuClosed on exit. The open
 * state calls OnMenuOpen on enter and OnMenuOpened once its clip reaches the end.
 */
using UnityEngine;

public class GameEngineMenuAnimationBehaviourClose: StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameEngineMenu menu = animator.GetComponent<Menu>();

        menu.OnMenuClose();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameEngineMenu menu = animator.GetComponent<Menu>();

        menu.OnMenuClosed();
    }
}

public class GameEngineMenuAnimationBehaviourOpen: StateMachineBehaviour {

    private bool didOpen;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameEngineMenu menu = animator.GetComponent<Menu>();

        menu.OnMenuOpen();

        // Reset on every entry so that reopening the menu fires OnMenuOpened again.
        didOpen = false;

        animator.SetBool("DidOpen", false); 
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // normalizedTime reaches 1 when the first loop ends, and didOpen keeps later frames and
        // loops from repeating the call.
        if(stateInfo.normalizedTime >= 1 && !didOpen) {
            GameEngineMenu menu = animator.GetComponent<Menu>();

            menu.OnMenuOpened();

            didOpen = true;

            animator.SetBool("DidOpen", true);
        }
    }
}
