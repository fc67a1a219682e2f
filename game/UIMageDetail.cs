/*
 * Shows one mage's name, title and one row per knowledge level, and keeps that view current. While
 * a mage is bound, Update compares the cached name, title and total experience with the mage and
 * rebuilds the whole view when any of them differ. OnDisable drops the binding, so it must be set
 * again through SetData(MageBehavior) before the view updates again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMageDetail : MonoBehaviour {
	
	public UIGrid knowledgeGrid;
	
	public UIKnowledgeDetail lineTemplate;
	
	public UILabel mageNameLabel;
	
	public UILabel mageTitleLabel;
	
	public MageBehavior parentMage;
	
	private int totalExpCache;
	
	private string nameCache = string.Empty;
	private string titleCache = string.Empty;

	public void SetData(string mageName, string mageTitle, IEnumerable<KnowledgeLevel> levels)
	{
		mageNameLabel.text = mageName;
		mageTitleLabel.text = mageTitle;
		
		// Old rows are removed before new ones are added, so repeated rebuilds don't pile up rows.
		knowledgeGrid.gameObject.DestroyChildrenImmediate();
		
		foreach(KnowledgeLevel kl in levels)
		{
			UIKnowledgeDetail newLine = (UIKnowledgeDetail)Instantiate(lineTemplate);
			newLine.gameObject.AttachTo(knowledgeGrid.gameObject);
			
			newLine.SetInfo(kl.magicType, kl.level, kl.levelExp);
		}
		
		knowledgeGrid.Reposition();
	}
	
	public void SetData(MageBehavior mb)
	{
		
		SetData(mb.mageName, mb.Title, mb.knowledge);
		parentMage = mb;
		
		// The caches are refreshed after the rebuild so Update's comparison starts from the values
		// just shown.
		nameCache = mb.mageName;
		titleCache = mb.Title;
		totalExpCache = mb.knowledge.TotalExp;
	}
	
	void OnEnable()
	{
		if(parentMage != null)
		{
			SetData(parentMage);
		}
	}
	
	void OnDisable()
	{
		parentMage = null;
	}
	
	void Update()
	{
		if(parentMage != null &&
			(!nameCache.Equals(parentMage.mageName) ||
			!titleCache.Equals(parentMage.Title) ||
			totalExpCache != parentMage.knowledge.TotalExp))
		{
			SetData(parentMage);
		}
	}
}
