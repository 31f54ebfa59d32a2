/*
 * Fetches the hub questions and turns each one into a HubPrompt. Any question whose id the profile
 * lists as already answered is skipped, so the result list can be empty. Faults are reported as a
 * plain "Fault" after the base handling.
 */
using Assets.Scripts.Engine.Web;
using static Assets.Scripts.Engine.Properties;
using UnityHttp;
using SimpleJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.States.MyStoryHUB.Tasks
{
	public class HubPrompt
	{
		public HubPrompt(int id, string description, string imageUrl)
		{
			this.ID = id;
			this.Description = description;
			this.ImageUrl = imageUrl;
		}

		public int ID {get; private set;}
		public string Description{get; private set;}
		public string ImageUrl{get; private set;}
	}

	class PullHubPromptsTask : WebServiceTask<List<HubPrompt>>
	{
		public PullHubPromptsTask() : base(Endpoints.Questions)
		{
		}

		protected override void HandleFault( Response response )
		{
			base.HandleFault( response );
			NotifyFault( "Fault" );
		}

		protected override void HandleResult( Response response )
		{
			List<HubPrompt> prompts = new List<HubPrompt>();
			// Each element of the "questions" array is read as an object with id, title and
			// imageUrl fields.
			JsonArray iQuestionsArray = response.AsJson["questions"].AsArray;
			foreach(JsonClass iQuestion in iQuestionsArray)
			{
				int id = iQuestion["id"].AsInt;
				//only add the prompt if we have not responded to it already
				if(!((GameManager)GameManager).Profile.HubPromptsData.QuestionIDsRespondedTo.Contains(id))
				{
					// The question's title becomes the prompt's description.
					string description = iQuestion["title"].Value;
					string imageUrl = iQuestion["imageUrl"].Value;
					
					prompts.Add(new HubPrompt(id, description, imageUrl));
				}
			}

			NotifyResult( prompts );
		}
	}
}
