/*
 * Shows collectable reward buttons on generous-citizen figures in a district. The district keeps
 * one timestamp per citizen slot, the time of its last collection. On activation the controller
 * hides every button and resizes that list to the district definition's count. For each slot whose
 * cooldown has passed, it shows a button on a random citizen that is not already showing one. A
 * click hides the button, restarts that slot's cooldown and bubbles the click position up.
 * CitizenRewardsArgs brings in the district through GetInitialisationTasks, which must run before
 * activation.
 */
using System;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Clothing;

namespace Assets.Scripts.Game.States.ValtevoMap
{
    public class CitizenRewardsArgs
    {

        public DistrictInfo DistrictInfo { get; private set; }
		
		public CitizenRewardsArgs(DistrictInfo districtInfo)
		{
            DistrictInfo = districtInfo;     
        }
    }

    public class CitizenRewardsController : AbstractWorldController
    {
        private DistrictInfo district;
        private GenerousCitizen[] generousCitizens;
        /// <summary>
        /// Cooldown in minutes, read from GameConfig once at construction.
        /// </summary>
        private readonly int COOLDOWN_TIME;

        public CitizenRewardsController(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
		{
            COOLDOWN_TIME = GameConfig.TimingValues.MinutesForGenerousCitizenCooldown;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
			var sequence = base.GetInitialisationTasks(initData);
            // initData must be a CitizenRewardsArgs; anything else becomes null through the
            // as-cast, and the next line throws.
            var args = initData as CitizenRewardsArgs;
            district = args.DistrictInfo;
            return sequence;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var sequence = base.GetActivationTasks(activationData);

            var citizensParent = GameObject.Find("GenerousCitizens");
            // Without a "GenerousCitizens" object in the scene, no citizen tasks are added.
            if (citizensParent != null)
            {
                sequence.AddFunctionCallTask(DisableAllButtons);
                generousCitizens = citizensParent.GetComponentsInChildren<GenerousCitizen>();
                sequence.AddFunctionCallTask(GenerateTimesIfMissingEntries);
                sequence.AddFunctionCallTask(SetupGenerousCitizens);
            }

            return sequence;
        }

        private void DisableAllButtons()
        {
            generousCitizens.ForEach(c => { c.ButtonHolder.SetActive(false); });
        }

        private void GenerateTimesIfMissingEntries()
        {
            // A definition of 4 with 2 stored times adds 2 entries; with 5 stored times, the last
            // one is removed.
            var difference = district.Definition.GenerousCitizensAmount - district.GenerousCitizens.Count;

            if (difference > 0)
            {
                AddEntries(difference);
            }
            else if (difference < 0)
            {
                RemoveEntries(Mathf.Abs(difference));
            }
        }

        private void AddEntries(int amount)
        {
            for (int i = 0; i < amount; i++)
            {
                // New slots are backdated by the full cooldown so they are ready at once.
                district.GenerousCitizens.Add(DateTime.Now.AddMinutes(-COOLDOWN_TIME));
            }
        }

        private void RemoveEntries(int amount)
        {
            for (int i = 0; i < amount; i++)
            {
                district.GenerousCitizens.RemoveAt(district.GenerousCitizens.Count - 1);
            }
        }

        private void ResetEntry(int index)
        {
            district.GenerousCitizens[index] = DateTime.Now;
        }

        private void SetupGenerousCitizens()
        {
            DateTime now = DateTime.Now;
            for (int i = 0; i < district.GenerousCitizens.Count; i++)
            {
                DateTime lastTime = district.GenerousCitizens[i];
                DateTime endTime = lastTime.AddMinutes(COOLDOWN_TIME);
                // A slot is ready once the full cooldown has passed, inclusive: with a last
                // collection at 10:00 and a 60-minute cooldown, it is ready from 11:00 on.
                if (now.CompareTo(endTime) >= 0)
                {
                    ShowCollectionButton(i);
                }
            }
        }

        private void ShowCollectionButton(int generousCitizenIndex)
        {
            var availableCitizens = GetAvailableCitizens();
            // Ready slots beyond the number of hidden citizens get no button this time. Their
            // times are unchanged, so they stay ready.
            if (availableCitizens.Count > 0)
            {
                var citizen = availableCitizens[UnityEngine.Random.Range(0, availableCitizens.Count)];
                ActivateCitizen(citizen, generousCitizenIndex);
            }
        }

        private List<GenerousCitizen> GetAvailableCitizens()
        {
            return generousCitizens.Where((gc) => { return !gc.ButtonHolder.activeSelf; }).ToList();
        }

        private void ActivateCitizen(GenerousCitizen citizen, int generousCitizenIndex)
        {
            citizen.ButtonHolder.SetActive(true);
            // Clearing the listeners first stops a reused citizen from also firing for an earlier
            // slot.
            citizen.Button.onClick.RemoveAllListeners();
            citizen.Button.onClick.AddListener(() => { CitizenClicked(citizen, generousCitizenIndex); });
        }

        private void CitizenClicked(GenerousCitizen citizen, int generousCitizenIndex)
        {
            citizen.ButtonHolder.SetActive(false);
            ResetEntry(generousCitizenIndex);

            BubbleEventUp("GenerousCitizenClicked", citizen.ButtonHolder.transform.position); // position used for positioning of collected items tokens
        }
    }
}
