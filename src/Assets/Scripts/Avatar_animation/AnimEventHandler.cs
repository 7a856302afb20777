/*
 * Receives animation-event calls carrying an id, checks the id against the parent Player's
 * particle or sound entries, and forwards a matching id to the player's CmdOrDo methods.
 */
using UnityEngine;


    public class AnimEventHandler : MonoBehaviour {
        public Player MyPlayer { get; private set; }

        void Awake() {
            MyPlayer = GetComponentInParent<Player>();
        }
        /// <summary>
        /// Only the first matching entry triggers a call; an empty list or an id with no entry does
        /// nothing.
        /// </summary>
        public void PlayParticle(int i_iParticle) {
            if (MyPlayer.m_tPlayerParticles.Length > 0) {
                foreach (Player.TPlayerParticle tPlayerParticle in MyPlayer.m_tPlayerParticles) {
                    if (tPlayerParticle.m_iId == i_iParticle) {
                        MyPlayer.CmdOrDoPlayParticle(i_iParticle);
                        break;
                    }
                }
            }
        }
        
        public void PlaySound(int i_iSound) {
            if (MyPlayer.m_tPlayerSounds.Length > 0) {
                foreach (Player.TPlayerSound tPlayerSound in MyPlayer.m_tPlayerSounds) {
                    if (tPlayerSound.m_iId == i_iSound) {
                        MyPlayer.CmdOrDoPlaySound(i_iSound);
                        break;
                    }
                }
            }
        }
    }
