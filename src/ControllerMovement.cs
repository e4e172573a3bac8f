using UnityEngine;

public class ControllerMovement : MonoBehaviour{

   // Input CHANGES
   [HideInInspector]
   public string xAxis;
   [HideInInspector]
   public string yAxis;
   [HideInInspector]
   public bool xAxisInv;
   [HideInInspector]
   public bool yAxisInv;

   public KeyCode btnFire1;
   public KeyCode btnFire2;
   public KeyCode btnUp;
   public KeyCode btnDown;
   public KeyCode btnLeft;
   public KeyCode btnRight;

   // We can switch from the old input system to the axis. by default is on False
   [HideInInspector]
   public bool useAxis = false;


   // We can use a boolean to deactivate the player while some events are happening(dialog for example)
   [HideInInspector]
   public bool active = true;

   RBCharacterController _RBCC;
   Player _Player;
   Vector3 moveDirection = Vector3.zero;

   private float horizontalAxis = 0;
   private float verticalAxis = 0;

   void Start() {
      _RBCC = GetComponent<RBCharacterController>();
      _Player = GetComponent<Player>();
   }

   void Update() {
      
      // Input is only read while grounded and active; otherwise the move vector is zeroed so the
      // body stops instead of keeping the last direction.
      if (_RBCC._isGrounded && active) {

         if (useAxis) {
            

            //Setup inverts just to see if they work and make sense for special cases
            if (!xAxisInv) { horizontalAxis = Input.GetAxisRaw(xAxis); } 
            else { horizontalAxis = -Input.GetAxisRaw(xAxis); }

            if (!yAxisInv) { verticalAxis = Input.GetAxisRaw(yAxis); } 
            else { verticalAxis = -Input.GetAxisRaw(yAxis); }
            
         } else {

            // Controls on keypad
            if (Input.GetKey(btnUp)) {
               // Opposite keys cancel out, so holding up and down together gives zero.
               verticalAxis += 1;
            }

            if (Input.GetKey(btnDown)) {
               verticalAxis -= 1;
            }

            if (Input.GetKey(btnLeft)) {
               horizontalAxis -= 1;
            }
            if (Input.GetKey(btnRight)) {
               horizontalAxis += 1;
            }
         }
     

      // Walk speed / run speed
      if (Input.GetKey(btnFire2)) {
            _RBCC.RunSpeed();
      } else {
            _RBCC.WalkSpeed();
      }

         // Vertical input goes into y, not z, so RBCharacterController.Move receives a 2D input
         // vector rather than a world direction.
         moveDirection.x = horizontalAxis;
         moveDirection.y = verticalAxis;
      } else {
         moveDirection = Vector3.zero;
      }

      // Move is still called with a zero vector when not grounded or inactive, so the controller
      // gets told to stop.
      if (_RBCC.enabled) { _RBCC.Move(moveDirection); }

      //RESET CONTROLS:
      horizontalAxis = 0;
      // Both axes are cleared every frame because the key branch adds to them; without this held
      // keys would accumulate past 1.
      verticalAxis = 0;

   }
}
