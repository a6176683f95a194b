/*
 * Switches a skinned character between an animator-driven pose and a physics ragdoll. Awake
 * gathers the eleven body rigidbodies into ragdollBodyParts in a fixed order and starts in
 * animated mode. EnableAnimation turns the parent animator on and makes every body kinematic with
 * its collider off. EnableRagdoll does the reverse and hands each body to characterDelegate.
 * InstantiateCharacter clones this object under a parent and binds the given animator and delegate
 * to the clone.
 */
using UnityEngine;

public class GameEngineAnimatedCharacter : MonoBehaviour {

    [SerializeField, HideInInspector]
    private Transform bonePelvis;
    [SerializeField, HideInInspector]
    private Transform boneLeftHips;
    [SerializeField, HideInInspector]
    private Transform boneLeftKnee;
    [SerializeField, HideInInspector]
    private Transform boneLeftFoot;
    [SerializeField, HideInInspector]
    private Transform boneRightHips;
    [SerializeField, HideInInspector]
    private Transform boneRightKnee;
    [SerializeField, HideInInspector]
    private Transform boneRightFoot;
    [SerializeField, HideInInspector]
    private Transform boneLeftArm;
    [SerializeField, HideInInspector]
    private Transform boneLeftElbow;
    [SerializeField, HideInInspector]
    private Transform boneLeftHand;
    [SerializeField, HideInInspector]
    private Transform boneRightArm;
    [SerializeField, HideInInspector]
    private Transform boneRightElbow;
    [SerializeField, HideInInspector]
    private Transform boneRightHand;
    [SerializeField, HideInInspector]
    private Transform boneMiddleSpine;
    [SerializeField, HideInInspector]
    private Transform boneHead;
    [SerializeField, HideInInspector]
    private float strength;

    /// <summary>
    /// These eleven bodies are the ones toggled between modes; the hand and foot transforms below
    /// are not in ragdollBodyParts, so switching modes leaves them alone.
    /// </summary>
    public Rigidbody bodyPelvis;
    public Rigidbody bodyLeftHips;
    public Rigidbody bodyLeftKnee;
    public Rigidbody bodyRightHips;
    public Rigidbody bodyRightKnee;
    public Rigidbody bodyLeftArm;
    public Rigidbody bodyLeftElbow;
    public Rigidbody bodyRightArm;
    public Rigidbody bodyRightElbow;
    public Rigidbody bodyMiddleSpine;
    public Rigidbody bodyHead;

    public Transform transformLeftHand;
    public Transform transformRightHand;
    public Transform transformLeftFoot;
    public Transform transformRightFoot;

    /// <summary>
    /// Built in Awake with pelvis at index 0 and head at index 10; null entries are allowed and
    /// skipped in both modes.
    /// </summary>
    [HideInInspector]
    public Rigidbody[] ragdollBodyParts;

    [HideInInspector]
    public Avatar avatar;

    [SerializeField, HideInInspector]
    private float totalMass = 75f;
    public SkinnedMeshRenderer meshRenderer;
    public Animator parentAnimator;

    [HideInInspector]
    public bool isRagdoll;
    [HideInInspector]
    public bool isAnimated;
    [HideInInspector]
    public IGameEngineAnimatedCharacter characterDelegate;

    public virtual void Awake() {
        isRagdoll = false;
        isAnimated = true;
        // The size matches the eleven assignments below; adding a body needs both a larger array
        // and a new assignment.
        ragdollBodyParts = new Rigidbody[11];

        ragdollBodyParts[0] = bodyPelvis;
        ragdollBodyParts[1] = bodyLeftHips;
        ragdollBodyParts[2] = bodyLeftKnee;
        ragdollBodyParts[3] = bodyRightHips;
        ragdollBodyParts[4] = bodyRightKnee;
        ragdollBodyParts[5] = bodyLeftArm;
        ragdollBodyParts[6] = bodyLeftElbow;
        ragdollBodyParts[7] = bodyRightArm;
        ragdollBodyParts[8] = bodyRightElbow;
        ragdollBodyParts[9] = bodyMiddleSpine;
        ragdollBodyParts[10] = bodyHead;

        // The bodies start kinematic with no collider, so physics does not fight the animator.
        EnableAnimation();
    }

    // Use this for initialization 
    public virtual void Start() {
    }

    // Update is called once per frame 
    public virtual void Update() {
    }

    /// <summary>
    /// The animator is disabled while its avatar is swapped, then enabled and rebound so it maps
    /// onto the new hierarchy. The parent must not be null, because parent.transform is read. The
    /// clone becomes the parent's first child.
    /// </summary>
    public virtual GameEngineAnimatedCharacter InstantiateCharacter(Transform parent, IGameEngineAnimatedCharacter animatedCharacterInterface, Vector3 position, Quaternion rotation, Animator animator) {
        if (animator != null) {
            animator.enabled = false;
            animator.avatar = avatar;
        }

        GameObject instantiatedCharacter = Instantiate(gameObject, position, rotation);
        GameEngineAnimatedCharacter character = instantiatedCharacter.GetComponent<GameEngineAnimatedCharacter>();
        character.transform.SetParent(parent.transform);
        character.transform.SetAsFirstSibling();
        character.parentAnimator = animator;

        if (animator != null) {
            animator.enabled = true;
            animator.Rebind();
        }

        character.characterDelegate = null;
        if(animatedCharacterInterface != null) {
            character.characterDelegate = animatedCharacterInterface;
        }

        return character;
    }
    
    public virtual void EnableAnimation() {
        // Enable animator on the parent gameobject.
        if (parentAnimator != null) parentAnimator.enabled = true;

        // Disable collider and kinematic rigidbody.
        foreach(Rigidbody rigidbody in ragdollBodyParts) {
            // Each non-null body must have a Collider on the same object, or GetComponent returns
            // null and the next line throws.
            if (rigidbody != null) {
                // Motion is cleared before the body becomes kinematic, so the next EnableRagdoll
                // starts from rest.
                rigidbody.velocity = new Vector3(0f, 0f, 0f);
                rigidbody.angularVelocity = new Vector3(0f, 0f, 0f);
                rigidbody.isKinematic = true;
                rigidbody.GetComponent<Collider>().enabled = false;
            }
        }

        // Assign state back to animated.
        isRagdoll = false;
        isAnimated = true;
    }

    /// <summary>
    /// The flags are set and the animator turned off before any body goes dynamic. The delegate is
    /// called once per non-null body, right after that body goes live, in array order; with all
    /// eleven set, the pelvis comes first and the head last.
    /// </summary>
    public virtual void EnableRagdoll() {
        // Assign state to ragdolled.
        isRagdoll = true;
        isAnimated = false;

        // Disable animator on the parent gameobject.
        if (parentAnimator != null) parentAnimator.enabled = false;

        // Enable collider and ragdoll rigidbody.
        foreach(Rigidbody rigidbody in ragdollBodyParts) {
            if (rigidbody != null) {
                rigidbody.isKinematic = false;
                rigidbody.GetComponent<Collider>().enabled = true;

                if (characterDelegate != null) {
                    characterDelegate.EnableRagdollForBody(rigidbody, this);
                }
            }
        }
    }
}
