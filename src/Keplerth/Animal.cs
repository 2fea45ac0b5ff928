/*
 * Animal character. Reset marks it as CharacterType.Animal, takes its speed and model list from
 * the creature config entry for AnimalId, and has the CreatureModel show one model. PlayDefence
 * plays "Defence" on modelDefence's Animator.
 */
using UnityEngine;
using Mirror;

namespace Keplerth
{
    public class Animal : Character
    {
        public int AnimalId;//动物id

        public IAction Action;

        public GameObject modelDefence;

        // Use this for initialization
        void Start()
        {
        }

        void PlayDefence()
        {
            modelDefence.GetComponent<Animator>().Play("Defence");
        }

        void PlayDead()
        {
        }

        void PlayAttack()
        {
        }

        public void Reset()
        {
            type = CharacterType.Animal;
            var getCon = DataBase.ConfigCreature.get(AnimalId);
            MoveSpeed = getCon.Speed;
            // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1
            // can be picked.
            int modelPath = getCon.Model[Random.Range(0, getCon.Model.Length)];
            gameObject.GetComponent<CreatureModel>().SetAsAnimal(modelPath);
        }

        // for reference
        private void MirrorProcessed() { }
    }
}
