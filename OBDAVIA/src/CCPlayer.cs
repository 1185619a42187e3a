/*
 * Drives one player character: spawning, movement, jumping, wall sliding, shooting, damage and
 * death. CCUpdate spawns the player once the start delay passes and runs the idle and off-screen
 * checks. CCFixedUpdate tracks ground contact through raycasts, and Move, Jump and Shoot act on
 * the grounded, wallSlide and jump flags those checks keep. Reset leaves the player kinematic and
 * hidden, with ready set but spawned cleared, so most update work waits until Spawn turns on
 * physics, colliders and visuals. Death clears ready, which halts those checks.
 */
using InControl;
using Ionic.Zlib;
using UnityEngine;


	public class CCPlayer : CCObject
	{
		// Movement
		public float idleLongTime = 5f;
		/// <summary>
		/// Vertical force for the ground jump, and also the upward part of a wall jump, which adds
		/// a fixed 1600 horizontal push.
		/// </summary>
		public float jumpForce = 1600;
		public float doubleJumpForce = 1400;
		/// <summary>
		/// Acceleration is only added while horizontal speed is below this value; it also scales
		/// the run animation speed and sets the recoil threshold at half of it.
		/// </summary>
		public float maxHSpeed = 10f;
		public float accelerate = 3200f;
		public float accelerateOnSlope = 6400f;
		public float accelerateInAir = 2400f;
		public int kills;
		public int deaths;

		// Player Stats
		public float MAX_HEALTH = 1f;
		/// <summary>
		/// Seconds the player stays on the not-hittable layer after MakeNotHittable.
		/// </summary>
		public float notHittableTimer = 1f;
		public int number;

		// Player Model Props
		public CCPlayerSpine playerSpine;
		public Color         flashColor;

		public ParticleSystem      hitParticle;
		public ParticleSystem      deathParticle;
		public ParticleSystem      footStepParticleEffect;
		public ParticleSystem      jumpingParticleEffect;
		public ParticleSystem      spawnParticleEffect;
		
		
		// Player States
		[HideInInspector] 
		public bool grounded;
		
		/// <summary>
		/// Set when the air jump is used; cleared by Landing and EnableDoubleJump, so each wall
		/// jump restores it.
		/// </summary>
		private bool doubleJump      = false;
		/// <summary>
		/// Armed by Landing and EnableSingleJump, consumed by the first JumpNormal.
		/// </summary>
		private bool singleJump      = false;
		/// <summary>
		/// Facing recorded during the last wall slide; Jump and JumpFromWall compare it with the
		/// current facing.
		/// </summary>
		private bool wallSlideFacingRight = true;
		private float idleStartTime = 0;

		/// <summary>
		/// Local offsets of the ground rays: x picks the horizontal start, y is the cast distance
		/// along world up.
		/// </summary>
		public Vector2[] groundChecks;
		/// <summary>
		/// Local offsets of the wall rays: y picks the height, x is the cast distance along the
		/// player's rotated right.
		/// </summary>
		public Vector2[] wallChecks;
		public Vector2   wallJumpCheck;
		/// <summary>
		/// True when the wallJumpCheck ray hits a wall; this makes Jump choose a wall jump.
		/// </summary>
		private bool wallJumpCheckTop;
		
		public LayerMask whatIsWall;
		public LayerMask whatIsGround;
		
		private float _health;
		
		public bool  metalMode;
		
		public Transform centerPoint;
		
		public GameObject[] gameObjectsToDeactivateOnDeath;
		public Behaviour[]  behavioursToDeactivateOnDeath;

		public PhysicsMaterial2D groundedPhysicMaterial;
		public PhysicsMaterial2D notGroundedPhysicMaterial;


		public  CCWeapon   weapon;
		public  Transform  weaponSlot;
		[HideInInspector]
		public	Vector2    muzzleJumpOffset = new Vector2(0.3f,-0.45f);

		/// <summary>
		/// Knockback for the facing-based Hit overload; both components are negated when
		/// facingRight is false.
		/// </summary>
		private Vector2 forceOnHit = new Vector2(800, 500);
		public Transform wallSlideParticleSpawnPoint;
		private bool recoil;
		/// <summary>
		/// Layer names swapped during invulnerability; Hit only acts while the player is on
		/// hittableLayer.
		/// </summary>
		public string hittableLayer;
		public string notHittableLayer;

		/// <summary>
		/// Held until JumpRelease, so a held button triggers JumpNormal only once.
		/// </summary>
		private bool jumpBlocked;
		/// <summary>
		/// Set by each wall jump; cleared 0.25 s later, on Landing, or when the player turns around
		/// while sliding.
		/// </summary>
		private bool wallJumpBlocked;

		//Player is out of screen
		public bool notInViewport;
		/// <summary>
		/// Time the player was first found off screen, used for the two-second grace before death.
		/// </summary>
		public float notInViewportStartTime;
		
		public InputDevice inputDevice;
		

		// walking related stuff
		private bool shooting;
		private bool wallInFront;
		private bool wallSlide;
		/// <summary>
		/// Time of the latest wall-slide frame; Jump still allows a wall jump up to 0.25 s after
		/// it.
		/// </summary>
		private float lastWallSlideConnectTime;
		/// <summary>
		/// Start of the first wall contact since the last landing, or 0 when there is none; a slide
		/// begins only after 0.01 s of contact.
		/// </summary>
		private float firstWallSlideConnectTime;
		/// <summary>
		/// Updated in CheckAndUpdateRaycasts only when the wall-in-front-and-airborne result
		/// differs from wallSlide.
		/// </summary>
		private bool canWallSlide;
		private bool slopeInFront;
		
		public CCWeapon    defaultWeapon;
		public Renderer    graphicRenderer;
			
		public AudioClip[] hurtSFX;
		public AudioClip[] jumpSFX;
		public AudioClip[] doubleJumpSFX;
		public AudioClip   landingSFX;
		public AudioClip   deathSFX;
		public AudioClip   spawnSFX;
		
		private bool       footstepPlaying = false;
		private int 	   currentFootstep = 0;
		public AudioClip[] footstepSFX;
		
		//spawned
		[HideInInspector]
		public bool spawned = false;


		public SpriteRenderer healthBar;
		public Sprite[]       healthBarState;

		public bool inactive;


		/// <summary>
		/// Setting health also picks a health bar sprite and fades the bar in, then out again after
		/// two seconds. The index is the highest i with health &gt; MAX_HEALTH/count*i. With
		/// MAX_HEALTH 1 and four sprites, 0.6 picks index 2, 1 picks 3, and 0 or less keeps 0.
		/// healthBarState needs at least one entry, since index 0 is always read.
		/// </summary>
		public float health
		{
			get { return _health; }
			set {
				_health = value;
				var stepValue = MAX_HEALTH/healthBarState.Length;
				var index = 0;
				for ( int i = 0; i<healthBarState.Length; i++ )
				{
					if ( health > stepValue*i )
					{
						index = i;
					}
				}
				healthBar.sprite = healthBarState[index];
				
				
				iTween.FadeTo( healthBar.gameObject, iTween.Hash( "time", 0.25f, "delay", 0f, "alpha", 1f ) );
				iTween.FadeTo( healthBar.gameObject, iTween.Hash( "time", 0.25f, "delay", 2f, "alpha", 0f ) );
			}
		}

		
		public override void CCStart()
		{
			base.CCStart();
			Reset();
		}


		/// <summary>
		/// Puts the player back into its pre-spawn state: colliders off, body kinematic, mesh and
		/// health bar hidden, full health and the default weapon equipped. ready is set but spawned
		/// is cleared, so CCUpdate spawns the player again once the game is unpaused and the start
		/// delay is reached.
		/// </summary>
		public void Reset()
		{
			boxCollider.enabled = false;
			GetComponent<CircleCollider2D>().enabled = false;
			destroyOnLeaveCamera = false;
			currentFootstep = 0;
			transform.parent = null;
			gameObject.SetActive( true );
			ResetIdleTime();
			spriteRenderer = GetComponent<SpriteRenderer>();
			
			// Assigning through the property also refreshes the health bar sprite.
			health = MAX_HEALTH;
			notInViewport = false;
			notInViewportStartTime = 0;
			ready = true;
			playerSpine.meshRenderer.enabled = false;

			healthBar.GetComponent<Renderer>().enabled = false;

			spawned = false;
			
			GetComponent<Rigidbody2D>().isKinematic = true;
			
			deathParticle.Stop();
			hitParticle.Stop();
			
			CollectDefaultWeapon();

			inactive = false;
			firstWallSlideConnectTime = 0f;
		}


		/// <summary>
		/// Undoes what Reset hid: turns on the objects toggled at death, physics, the mesh, the
		/// health bar and both colliders, and plays the spawn effect. Setting spawned lets CCUpdate
		/// and CCFixedUpdate run their gameplay work.
		/// </summary>
		public void Spawn()
		{
			spawned = true;
			setGameObjectsAndBehaviourEnabled( true );
			PlaySpawnParticleWithSound();


			GetComponent<Rigidbody2D>().isKinematic = false;
			playerSpine.meshRenderer.enabled = true;

			healthBar.GetComponent<Renderer>().enabled = true;
			boxCollider.enabled = true;
			GetComponent<CircleCollider2D>().enabled = true;
		}


		public void PlaySpawnParticleWithSound()
		{
			Play3dAudio( spawnSFX,false );
			poolManager.Spawn( spawnParticleEffect, transform.position, Quaternion.identity, null );
		}


		/// <summary>
		/// Equips a fresh instance of defaultWeapon, with no pickup sound.
		/// </summary>
		public void CollectDefaultWeapon()
		{
			var newWeapon = Instantiate( defaultWeapon, Vector2.zero, Quaternion.identity );
			CollectWeapon( newWeapon,false );
		}

		/// <summary>
		/// The previous weapon is destroyed before the new one is attached to weaponSlot and shown
		/// on the skeleton, so the player holds one weapon at a time.
		/// </summary>
		public void CollectWeapon( CCWeapon weapon, bool playSound = true )
		{
			if ( this.weapon != null )
			{
				this.weapon.CCDestroy();
			}
			
			this.weapon = weapon;
			this.weapon.Collected( weaponSlot.transform, playSound, gameObject );
			playerSpine.ChangeWeapon( this.weapon.spineName );
		}

		
		
		void ResetIdleTime()
		{
			idleStartTime = Time.time;
		}
		
		/// <summary>
		/// A press first tries to use a switch, and the weapon fires only if no switch accepts it.
		/// Firing also needs CanShoot and no wall slide; it records a shot in the stats, then fires
		/// and applies recoil.
		/// </summary>
		public void Shoot()
		{
			PlayerIsActive();
			
			if ( UseSwitch( this ) ) { return; }
			
			// shooting stays true until ShootRelease; while it is set, Move does not flip the
			// player and no wall slide starts.
			shooting = true;
			ResetIdleTime();
			if ( weapon != null && weapon.CanShoot() && !wallSlide )
			{
				gameManager.statsManager.PlayerShoot();
				
				weapon.Shoot();
				
				ApplyRecoil();

				if ( weapon.spineShootAnimationName != string.Empty )
				{
					playerSpine.ShootWeapon( weapon.spineShootAnimationName );
				}

			}
		}

		/// <summary>
		/// Asks every CCSwitch in the scene in turn and stops at the first one that reports the
		/// player used it.
		/// </summary>
		private bool UseSwitch( CCPlayer player )
		{
			CCSwitch[] switches = FindObjectsOfType( typeof(CCSwitch) ) as CCSwitch[];
			
			foreach ( CCSwitch s in switches )
			{
				if ( s.PlayerUseSwitch( player ) )
				{
					return true;
				}
			}

			return false;
		}

		public void ShootRelease()
		{
			shooting = false;
		}
		
		/// <summary>
		/// Pushes opposite to weapon.recoil, rotated into the player's current rotation.
		/// </summary>
		void ApplyRecoil()
		{
			GetComponent<Rigidbody2D>().AddForce( transform.rotation * -weapon.recoil );
		}


		public void PlayerIsInactive()
		{
			inactive = true;
		}


		public void PlayerIsActive()
		{
			inactive = false;
			CancelInvoke( "PlayerIsInactive" );
		}
		
		/// <summary>
		/// Spawns the player once the game is not paused and elapsed time reaches startDelay. It
		/// then arms a 20 s inactivity timer whenever none is pending; Move, Jump and Shoot cancel
		/// that timer through PlayerIsActive.
		/// </summary>
		public override void CCUpdate()
		{
			base.CCUpdate();

			if ( !spawned && CCGameManager.GetInstance().paused == false && CCGameManager.GetInstance().startDelay <= statsManager.GetTimeElapsed() )
			{
				Spawn();
			}

			// start idle time
			if ( IsInvoking( "PlayerIsInactive" ) == false && !CCGameManager.GetInstance().paused )
			{
				Invoke( "PlayerIsInactive", 20 );
			}
			
			// in game check
			if (!ready || !spawned)
				return;
			
			animator.SetBool("recoil", recoil);
			animator.SetBool("IdleLong", Time.time - idleStartTime > idleLongTime);
			
			// set run animation speed
			AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
			// While the run state plays, animation speed maps horizontal speed linearly from
			// 0.2..maxHSpeed onto 0.2..1.5. With maxHSpeed 10, a speed of 10 gives 1.5, 5.1 gives
			// 0.85 and 0.2 gives 0.2; results outside that range are not clamped.
			if (animatorStateInfo.nameHash == Animator.StringToHash("Base Layer.Player1RunAnimation"))
			{
				float value = Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x);
				
				float minValue = 0.2f;
				float maxValue = 1.5f;
				
				float animationSpeed = ((value - minValue) * (maxValue - minValue)) / (maxHSpeed - minValue) + minValue;
				
				animator.speed = animationSpeed; 
			}
			else
			{
				animator.speed = 1f;
			}
			
			// check if player not in viewport or to deep
			CheckPlayerPosition();
			
			// An inactive player is removed only when number is above 0, so player 0 stays
			// whatever its inactivity.
			if(inactive && number > 0)
			{
				CCGameManager.GetInstance().RemovePlayer(this);
			}
		}


		/// <summary>
		/// Kills the player after more than 2 s spent continuously off screen. It also kills at
		/// once, recording 9 damage, when the player falls below the map bottom at minus the
		/// tilemap height. Death clears ready, so CCUpdate stops calling this afterwards.
		/// </summary>
		public void CheckPlayerPosition()
		{
			var maxY = -CCGameManager.GetInstance().tilemap.map.height;
			
			// check if player out of viewport
			if ( !graphicRenderer.isVisible )
			{
				if ( notInViewport )
				{
					if ( Time.time - notInViewportStartTime > 2 )
					{
						Death();
					}
				}
				else
				{
					notInViewportStartTime = Time.time;
					notInViewport = true;
				}
			}
			else
			{
				notInViewport = false;
			}
			
			// check for player depth
			if ( transform.position.y < maxY )
			{
				gameManager.statsManager.PlayerTakeDamage( 9 );
				Death();
			}
		}

		/// <summary>
		/// Broadcasts PassThrough with this player to every object under the pool's default parent;
		/// receivers without that method are skipped.
		/// </summary>
		public void PassThroughOneWayPlatform()
		{
			poolManager.getDefaultPoolObjectParent().gameObject.BroadcastMessage( "PassThrough", this, SendMessageOptions.DontRequireReceiver );
		}
		
		/// <summary>
		/// Turns the player away from the wall if it still faces it, then pushes 1600 horizontally
		/// in the new facing plus jumpForce upward. wallJumpBlocked stops repeats until it is reset
		/// 0.25 s later or by Landing.
		/// </summary>
		public void JumpFromWall()
		{
			if ( wallJumpBlocked == false )
			{
				wallJumpBlocked = true;
				
				// reverse player
				if ( wallSlideFacingRight == IsFacingRight() )
				{
					Flip();
				}

				var force = 1600f;
				if ( !IsFacingRight() ) { force *= -1; }
				
				GetComponent<Rigidbody2D>().AddForce( new Vector2( force, jumpForce ) );



				var index = Random.Range( 0, jumpSFX.Length );
				Play3dAudio( jumpSFX[index], false );

				Invoke( "ResetWallJumpBlocked", 0.25f );
			}
		}

		/// <summary>
		/// The first press after landing gives the ground jump. A later press while airborne gives
		/// one air jump, until doubleJump is cleared again. jumpBlocked makes each press count once
		/// until JumpRelease.
		/// </summary>
		public void JumpNormal()
		{
			if ( jumpBlocked == false )
			{
				jumpBlocked = true;

				ResetIdleTime();
				
				
				
				if ( singleJump )
				{
					singleJump = false;
					
					poolManager.Spawn( jumpingParticleEffect, transform.position, Quaternion.identity, gameObject.transform );

					var index = Random.Range( 0, jumpSFX.Length );
					Play3dAudio( jumpSFX[index],false );
					
					animator.SetBool( "Grounded", false );
					
					GetComponent<Rigidbody2D>().AddForce( new Vector2( 0, jumpForce ) );
					statsManager.PlayerJump();
				}
				else if ( !doubleJump && !grounded )
				{
					poolManager.Spawn( jumpingParticleEffect, transform.position, Quaternion.identity, gameObject.transform );

					var index = Random.Range( 0, doubleJumpSFX.Length );
					Play3dAudio( doubleJumpSFX[index],false );

					doubleJump = true;
					
					GetComponent<Rigidbody2D>().AddForce( new Vector2( 0, doubleJumpForce ) );
					
					animator.SetBool( "DoubleJump", true );
				}
			}
		}

		/// <summary>
		/// Chooses the wall path while sliding, or while airborne within 0.25 s of the last slide
		/// frame. Moving lastWallSlideConnectTime far ahead makes timeDiff negative, which closes
		/// that window until the next slide frame. A wall jump needs the top ray to hit or the
		/// facing to have changed since the slide; otherwise JumpNormal runs, with the air jump
		/// restored either way.
		/// </summary>
		public void Jump()
		{
			PlayerIsActive();

			var timeDiff = Time.time - lastWallSlideConnectTime;

			if ( wallSlide || ( timeDiff < 0.25 && timeDiff > 0f && !grounded ) )
			{
				wallSlide = false;
				lastWallSlideConnectTime = Time.time + 10000;
				
				EnableDoubleJump();
				
				if ( wallJumpCheckTop || wallSlideFacingRight != IsFacingRight() )
				{
					JumpFromWall();
				}
				else
				{
					JumpNormal();
				}
			}
			else
			{
				JumpNormal();
			}
		}

		public void ResetWallJumpBlocked()
		{
			wallJumpBlocked = false;
		}

		public void EnableSingleJump()
		{
			singleJump = true;
		}

		public void EnableDoubleJump()
		{
			doubleJump = false;
			animator.SetBool( "DoubleJump", false );
		}

		public void JumpRelease()
		{
			if ( jumpBlocked )
			{
				jumpBlocked = false;
			}
		}




		// DEATH
		public void Death( GameObject offender = null )
		{
			// A kill is credited only when the offender carries a CCPlayer component.
			if ( offender != null )
			{
				var ccPlayer = offender.GetComponent<CCPlayer>();
				if ( ccPlayer != null )
				{
					ccPlayer.kills++;
				}
			}
			
			deaths++;
			// Setting health to 0 also updates the bar; clearing ready then halts the gameplay
			// work in CCUpdate, CCFixedUpdate and Move.
			health = 0;

			ready = false;

			setGameObjectsAndBehaviourEnabled( false );
			
			// death particle
			poolManager.Spawn( deathParticle, transform.position, Quaternion.identity);
			
			gameManager.PlayerDies( this );
			
			// death sound
			Play3dAudio( deathSFX,false );
		}

		/**
		 * 
		 * HELPER METHODS 
		 */


		void setGameObjectsAndBehaviourEnabled( bool active )
		{
			// Both arrays must be assigned; every entry is switched together, off in Death and on
			// in Spawn.
			foreach ( var go in gameObjectsToDeactivateOnDeath )
			{
				go.SetActive( active );
			}
			
			foreach ( var b in behavioursToDeactivateOnDeath )
			{
				b.enabled = active;
			}
		}

		/// <summary>
		/// Draws the same rays that CheckAndUpdateRaycasts and IsGrounded cast, for inspection in
		/// the editor.
		/// </summary>
		private void OnDrawGizmos()
		{
			foreach ( Vector2 point in wallChecks)
			{
				Vector2 startPoint = centerPoint.position;
				Vector2 transformedPoint = transform.TransformPoint( point );
				startPoint.y = transformedPoint.y;
				Gizmos.DrawRay( startPoint, transform.rotation * new Vector2( point.x, 0 ) );
			}

			foreach ( Vector2 point in groundChecks )
			{
				Vector2 startPoint = centerPoint.position;
				Vector2 transformedPoint = transform.TransformPoint( point );
				startPoint.x = transformedPoint.x;
				Gizmos.DrawRay( startPoint, new Vector2( 0, point.y ) );
			}
			
			
			// TOP Wall
			Vector2 startPointTop = centerPoint.position;
			Vector2 transformedPointTop = transform.TransformPoint( wallJumpCheck );
			startPointTop.y = transformedPointTop.y;
			Gizmos.DrawRay( startPointTop, transform.rotation * new Vector2( wallJumpCheck.x, 0) );
		}


		/// <summary>
		/// Runs once on the change to grounded: restores both jumps, clears wall-jump blocking and
		/// the slide contact timer, and plays the landing sound and dust.
		/// </summary>
		void Landing()
		{
			firstWallSlideConnectTime = 0;
			singleJump = true;
			grounded = true;
			Play3dAudio( landingSFX ,false);
			animator.SetBool( "Grounded", true );
			doubleJump = false;
			wallJumpBlocked = false;
			animator.SetBool( "DoubleJump", false );

			poolManager.Spawn( jumpingParticleEffect, transform.position, Quaternion.identity, gameObject.transform );
		}
		
		
		/// <summary>
		/// Compares the ground test with the grounded flag, so Landing and LiftOff run only when
		/// the state changes, then refreshes the wall rays.
		/// </summary>
		public override void CCFixedUpdate()
		{
			base.CCFixedUpdate();
			
			if ( ready && spawned )
			{
				if ( IsGrounded() )
				{
					if ( !grounded )
					{
						Landing();
					}
				} 
				else
				{
					if ( grounded )
					{
						LiftOff();
					}
				}
				
				CheckAndUpdateRaycasts();
			}
		}

		
		/// <summary>
		/// Casts the top ray and the front rays from centerPoint at each check's height, along the
		/// player's rotated right. The first front hit that the box collider does not ignore
		/// decides the result and ends the loop. Tag CollisionGround marks a wall, CollisionPolygon
		/// a slope, and any other tag sets neither.
		/// </summary>
		public void CheckAndUpdateRaycasts()
		{
			wallInFront = false;
			slopeInFront = false;
			
			// TOP Wall
			Vector2 startPointTop = centerPoint.position;
			Vector2 transformedPointTop = transform.TransformPoint( wallJumpCheck );
			startPointTop.y = transformedPointTop.y;
			wallJumpCheckTop = Physics2D.Raycast( startPointTop, transform.rotation * Vector3.right, 
			                                      wallJumpCheck.x, whatIsWall );

			// FRONT Walls
			foreach ( Vector2 point in wallChecks )
			{
				Vector2 startPoint = centerPoint.position;
				Vector2 transformedPoint = transform.TransformPoint( point );
				// While shooting, every front ray starts at centerPoint height instead of its own.
				if ( !shooting ) {
					startPoint.y = transformedPoint.y;
				}

				float direction = point.x;
				var   hit       = Physics2D.Raycast( startPoint, transform.rotation * Vector3.right, direction, whatIsWall );

				// did we connect with something?
				if ( hit.collider != null )
				{
					Vector2 cacheTransformPosition = transform.position;
					cacheTransformPosition.x = hit.centroid.x+0.5f;
					
					if ( !Physics2D.GetIgnoreCollision( boxCollider, hit.collider ) )
					{
						if ( hit.collider.tag == "CollisionGround" )
						{
							wallInFront = true;
						}
						else if ( hit.collider.tag == "CollisionPolygon" )
						{
							slopeInFront = true;
						}
						break;
					}
				}
			}

			// canWallSlide changes only when this result differs from the current wallSlide state.
			var newWallSlide = wallInFront && !grounded;
			if( newWallSlide != wallSlide )
			{
				canWallSlide = newWallSlide;
			}
		}

		void LiftOff()
		{
			grounded = false;
			animator.SetBool( "Grounded", false );
		}

		/// <summary>
		/// Returns true on the first qualifying hit. A one-way platform counts only while vertical
		/// velocity is zero or downward, so the player is not grounded while rising through it.
		/// </summary>
		bool IsGrounded()
		{
			foreach ( Vector2 point in groundChecks )
			{
				Vector2 startPoint = centerPoint.position;
				Vector2 transformedPoint = transform.TransformPoint( point );
				startPoint.x = transformedPoint.x;
				var hits = Physics2D.RaycastAll( startPoint, Vector2.up, point.y , whatIsGround );
				
				foreach ( var hit in hits )
				{
					// did we connect with something?
					if ( hit.collider != null && !Physics2D.GetIgnoreCollision( boxCollider, hit.collider ) )
					{
						var oneWayPlatform = hit.collider.GetComponent<CCOneWayPlatform>();
						if ( oneWayPlatform == null )
						{
							return true;
						}
						if ( GetComponent<Rigidbody2D>().velocity.y <= 0f )
						{
							return true;
						}
					}
				}
			}
			
			return false;
		}

		public void FootstepsParticleEffect()
		{
			poolManager.Spawn( footStepParticleEffect, transform.position, Quaternion.identity, gameObject.transform );
		}
		
		public void WallSlideParticleEffect()
		{
			poolManager.Spawn( footStepParticleEffect, wallSlideParticleSpawnPoint.position, Quaternion.identity, gameObject.transform );
		}

		/// <summary>
		/// Plays one clip at a time; the finishFootstep callback frees the next one and advances
		/// the index with wraparound, so three clips play in the order 0, 1, 2, 0.
		/// </summary>
		public void Footsteps()
		{
			if ( !footstepPlaying )
			{
				footstepPlaying = true;

				var clip = footstepSFX[currentFootstep];
				Play3dAudioWithCallback( clip, finishFootstep,false );
			}
		}

		public void finishFootstep()
		{
			footstepPlaying = false;

			if ( currentFootstep < footstepSFX.Length - 1 )
			{
				currentFootstep++;
			}
			else
			{
				currentFootstep = 0;
			}
		}

		
		/// <summary>
		/// Handles facing, acceleration, wall slide state, the recoil flag and friction for signed
		/// horizontal input. It recasts the wall rays first, so wallInFront and slopeInFront match
		/// the current call.
		/// </summary>
		public void Move( float move )
		{
			// While shooting, the player keeps its facing and the backwards animation plays for
			// leftward input.
			if ( !shooting )
			{
				animator.SetBool( "backwards", false );
				FlipPlayer( move );
			}
			else
			{
				animator.SetBool( "backwards", move < 0 );
			}

			if ( ready )
			{
				var vy = GetComponent<Rigidbody2D>().velocity.y;
				
				// set footstep sfx while running
				if( Mathf.Abs(move) == 1 && grounded )
				{
					Footsteps();
				}
				
				if(move != 0)
				{
					ResetIdleTime();
					PlayerIsActive();
				}

				animator.SetFloat( "hSpeed", Mathf.Abs( move ) );
				animator.SetFloat( "vSpeed", vy );
				

				CheckAndUpdateRaycasts();
				
				
				if ( !wallInFront )
				{
					if ( move != 0 )
					{
						// Force is added only below maxHSpeed; on a slope, accelerateOnSlope
						// replaces the ground or air value.
						if ( Mathf.Abs( GetComponent<Rigidbody2D>().velocity.x ) < maxHSpeed )
						{
							var accelerateValue = IsGrounded() ? accelerate : accelerateInAir;
							var addForce        = Vector2.right * accelerateValue * Time.deltaTime * move;
							
							if(slopeInFront)
							{
								addForce = Vector2.right * accelerateOnSlope * Time.deltaTime * move;
							}
							
							GetComponent<Rigidbody2D>().AddRelativeForce(addForce);
						}
					}

					wallSlide = false;
							animator.SetBool( "WallSlide", false );
				} else if( !grounded && canWallSlide && vy < -0f && !shooting )
				{
					// A slide needs the player airborne, canWallSlide set, a downward velocity and
					// no shooting. The first call only records the contact time, and the slide
					// begins once more than 0.01 s has passed. That time is cleared only on
					// landing or Reset, so later contacts in the same airtime start sliding at
					// once.
					if ( firstWallSlideConnectTime == 0f )
					{
						firstWallSlideConnectTime = Time.time;
					} else
					{
						var delayTimeToConnectionWithWall = Time.time - firstWallSlideConnectTime;
						
						if ( delayTimeToConnectionWithWall > 0.01 ) 
						{
							animator.SetBool( "WallSlide", true );
							animator.SetBool( "DoubleJump", false );
							wallSlide = true;
							lastWallSlideConnectTime = Time.time;

							// Turning around on the wall allows another wall jump.
							if ( IsFacingRight() != wallSlideFacingRight )
							{
								wallJumpBlocked = false;
							}

							wallSlideFacingRight = IsFacingRight();

							// A small upward push on each call slows the slide.
							GetComponent<Rigidbody2D>().AddRelativeForce( new Vector2( 0, 25 ) );

							if ( !IsInvoking( "WallSlideParticleEffect" ) )
							{
								Invoke( "WallSlideParticleEffect", 0.1f );
							}
						}
					}
				}
				else
				{
					animator.SetBool( "WallSlide", false );
					wallSlide = false;
				}

				// recoil animation
				if ( Mathf.Abs( GetComponent<Rigidbody2D>().velocity.x ) > maxHSpeed / 2 && grounded )
				{
					// Set when grounded and faster than half of maxHSpeed (5 with the default 10);
					// CCUpdate passes it to the animator.
					recoil = true;
					if( !IsInvoking("FootstepsParticleEffect") )
					{
						Invoke( "FootstepsParticleEffect", 0.1f );
					}
				}
				else
				{	
					recoil = false;
				}
				
			}

			// friction stuff
			CircleCollider2D collider2D = GetComponent<CircleCollider2D>();
			// Grounded or sliding uses groundedPhysicMaterial, otherwise
			// notGroundedPhysicMaterial. The material is swapped only when it changes, and the
			// collider is switched off and on right after the swap.
			if ( grounded || wallSlide )
			{
				if ( collider2D.sharedMaterial != groundedPhysicMaterial )
				{
					collider2D.sharedMaterial = groundedPhysicMaterial;
					collider2D.enabled = false;
					collider2D.enabled = true;
				}
			}
			else
			{
				if ( collider2D.sharedMaterial != notGroundedPhysicMaterial )
				{
					collider2D.sharedMaterial = notGroundedPhysicMaterial;
					collider2D.enabled = false;
					collider2D.enabled = true;
				}				
			}
		}
		
		/// <summary>
		/// After the base flip, the health bar gets the player's rotation turned a further -180
		/// degrees about y.
		/// </summary>
		public void Flip()
		{
			base.Flip();
			
			Quaternion rotation = transform.rotation;
			rotation = Quaternion.Euler( rotation.eulerAngles.x, rotation.eulerAngles.y - 180, rotation.eulerAngles.z );
			healthBar.transform.rotation = rotation;
		}
		
		private void FlipPlayer(float move)
		{
			if (move > 0 && !IsFacingRight())
			{
				Flip();
			}
			else if (move < 0 && IsFacingRight())
			{
				Flip();
			}
		}
		
		/// <summary>
		/// Knockback is forceOnHit, fully negated when facingRight is false, applied at contact
		/// point zero.
		/// </summary>
		public override void Hit(int damage, bool facingRight, GameObject offender)
		{
			Hit(damage, facingRight ? forceOnHit : -forceOnHit, Vector2.zero, offender);
		}

		public void Hit(int damage, Vector2 force)
		{
			Hit(damage, force, Vector2.zero, null);
		}

		public override void Hit(Vector2 force, int damage, bool facingRight, GameObject offender = null)
		{
			Hit(damage, force, Vector2.zero, offender);
		}

		/// <summary>
		/// Does nothing unless the player is on hittableLayer, which is how invulnerability is
		/// kept. Otherwise it plays a hurt sound, applies knockback unless metalMode is on, lowers
		/// health and records the damage. Lethal damage calls Death with the offender.
		/// </summary>
		public void Hit(int damage, Vector2 force, Vector2 contactPoint, GameObject offender)
		{
			if(gameObject.layer == LayerMask.NameToLayer(hittableLayer))
			{
				// Player is hit
				var index = Random.Range( 0, hurtSFX.Length );
				ResetIdleTime();
				Play3dAudio( hurtSFX[index] ,false);
				
				if ( !metalMode )
				{
					GetComponent<Rigidbody2D>().AddForceAtPosition( force, contactPoint );
				}
				health -= damage;
				
				gameManager.statsManager.PlayerTakeDamage( damage );
	
				if ( health <= 0 )
				{
					Death( offender );
					MakeNotHittable();
				}
				else
				{
					poolManager.Spawn( hitParticle, transform.position, Quaternion.identity, gameObject.transform );
					// In deathmatch a surviving player gets no invulnerability, and below, no hit
					// overlay.
					if ( CCGameManager.GetInstance().gameMode != CCGameManager.GameMode.DEATHMATCH )
					{
						MakeNotHittable();
					}
				}
				
				if ( CCGameManager.GetInstance().gameMode != CCGameManager.GameMode.DEATHMATCH )
				{
					CCGuiManager.GetInstance().FadeInAndOutHitOverlay();
				}
			}
		}

		
		
		/// <summary>
		/// Moves the player to notHittableLayer with a color flash and schedules MakeHittable after
		/// notHittableTimer seconds.
		/// </summary>
		public void MakeNotHittable()
		{
			if ( playerSpine )
			{
				playerSpine.FlashToColor( flashColor );
			}
			
			gameObject.layer = LayerMask.NameToLayer( notHittableLayer );
			Invoke( "MakeHittable", notHittableTimer );
		}

		public void MakeHittable()
		{
			if ( playerSpine )
			{
				playerSpine.ResetColor();
			}
			
			gameObject.layer = LayerMask.NameToLayer( hittableLayer );
		}

		public override void OnCollisionEnterCCObject( CCObject obj, Collision2D coll )
		{
			base.OnCollisionEnterCCObject( obj, coll );

			if ( coll.collider.tag == "Bullet" )
			{
				poolManager.Spawn( hitParticle, transform.position, Quaternion.identity, gameObject.transform );
			}
		}

		public void CollectItemBox( GameObject item )
		{
			
		}
		
		/// <summary>
		/// Freezes physics; OnResume restores base behaviour only for a spawned player, so an
		/// unspawned one stays kinematic until Spawn.
		/// </summary>
		public override void OnPause()
		{
			GetComponent<Rigidbody2D>().isKinematic = true;
		}
		
		public override void OnResume()
		{
			if ( spawned )
			{
				base.OnResume();
			}
		}


		/// <summary>
		/// Reactivates the object holding the CCPlayerController found on this object; OnDespawn
		/// deactivates it.
		/// </summary>
		public override void OnSpawn()
		{
			var playerController = GetComponent<CCPlayerController>();
			if ( playerController != null )
			{
				playerController.gameObject.SetActive( true );
			}
		}


		public override void OnDespawn()
		{
			var playerController = GetComponent<CCPlayerController>();
			if ( playerController != null )
			{
				playerController.gameObject.SetActive( false );
			}
		}
	}
