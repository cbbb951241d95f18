// Replacement for Prime31's CharacterController2D, written for this project from what
// PlayerController calls: not the original. It moves its object's BoxCollider2D and stops it at
// the solid (enabled, non-trigger) colliders of other objects.
using System;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public class CharacterController2D : MonoBehaviour
    {
        /// <summary>How close counts as touching, so that resting on a surface stays grounded.</summary>
        const float skin = 0.01f;

        public bool isGrounded;
        /// <summary>The movement made in the last move, per second.</summary>
        public Vector3 velocity;
        /// <summary>The collider stood on, null in the air.</summary>
        public Collider2D ground;

        /// <summary>Moves by delta, sideways first, then up or down onto or under what is in the way.</summary>
        public void move(Vector3 delta)
        {
            var box = GetComponent<BoxCollider2D>();
            var solids = Engine.Colliders().Where(c => !c.isTrigger && c.gameObject != gameObject).ToList();
            Vector2 min = box.min, max = box.max;
            foreach (var solid in solids.Where(s => min.y < s.max.y - skin && max.y > s.min.y + skin))
            {
                if (delta.x > 0 && max.x <= solid.min.x + skin)
                {
                    delta.x = Math.Min(delta.x, solid.min.x - max.x);
                }
                else if (delta.x < 0 && min.x >= solid.max.x - skin)
                {
                    delta.x = Math.Max(delta.x, solid.max.x - min.x);
                }
            }
            ground = null;
            foreach (var solid in solids.Where(s => min.x + delta.x < s.max.x && max.x + delta.x > s.min.x))
            {
                if (delta.y <= 0 && min.y >= solid.max.y - skin && min.y + delta.y <= solid.max.y + skin)
                {
                    delta.y = solid.max.y - min.y;
                    ground = solid;
                }
                else if (delta.y > 0 && max.y <= solid.min.y + skin)
                {
                    delta.y = Math.Min(delta.y, solid.min.y - max.y);
                }
            }
            isGrounded = ground != null;
            transform.position = transform.position + delta;
            if (Time.deltaTime > 0)
            {
                velocity = delta * (1 / Time.deltaTime);
            }
        }
    }
}
