/*
 * Keeps a Text label showing the chip refill state. It subscribes to chip wallet updates. Below
 * 100 chips it shows a localized line with the chips per fill and the minutes left. Otherwise it
 * shows the full message.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenlera;
using Spitfire;
using System;
using DavinciConnector;

[RequireComponent(typeof(Text))]
public class TimeUntilChipsRefill : MonoBehaviour 
{
	const int m_chipsPerFill = 10;

	//Private Members...
	private Text m_chipText;

	private void Awake()
	{
		m_chipText = this.GetComponent<Text>();
	}

	void Start()
	{
		CommerceMethods.RegisterChipWalletListener(OnChipWalletUpdated);
	}

	public void OnChipWalletUpdated( CommerceWallet wallet )
	{	
		if( wallet != null && wallet.amount < 100 )
		{	
			DateTime epochTime = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
			// autoRefillTimestamp is treated as milliseconds since the Unix epoch and converted to
			// local time, to match DateTime.Now below.
			DateTime claimTime = epochTime.AddMilliseconds( (double)wallet.autoRefillTimestamp ).ToLocalTime();
			DateTime timeNow = DateTime.Now.ToLocalTime();
			TimeSpan diffTime = timeNow - claimTime;

			// Uses only the Minutes component of the elapsed span. Example: 25 minutes since the
			// claim time gives 35.
			double minutesRemaining = 60 - diffTime.Minutes;
			if ( minutesRemaining > 0 )
			{
				// The format string receives the chips per fill as {0} and the minutes as {1}.
				m_chipText.text = string.Format( LocalizationManager.Localize("TEAM_CLAIM_CHIPS_LEFT_TO_CLAIM"), m_chipsPerFill, minutesRemaining );		
			}
			else 
			{
				m_chipText.text = string.Format( LocalizationManager.Localize("TEAM_CLAIM_CHIPS_LEFT_TO_CLAIM"), m_chipsPerFill, diffTime.Minutes );		
			}
		}
		else 
		{	
			m_chipText.text = LocalizationManager.Localize("TEAM_CLAIM_CHIPS_FULL");
		}
	}
}
