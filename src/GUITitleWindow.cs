/*
 * Base for windows whose child 0 is a GUITitlePanel: label and title both read and write that
 * panel's label, and ChangeLabel forwards to it. When initialized, the title panel is sized to the
 * window's width and repositioned. It also takes its text from the asset's first label name when
 * one is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Title panel and other(s).
/// </summary>
public abstract class GUITitleWindow< Entity >
	:	GUIEntity< Entity >
	,	IGUILabelPanel
	,	IGUITitlebar
	where	Entity
	:	IGUIEntity
	,	new()
{
	public enum EntityID
	{
		TitlePanel,
	}

	public GUITitleWindow()
		:	base()
	{
		this.initializeAction	+= this.OnInitialize;
	}

	public GUITitlePanel	titlePanel
	{
		get { return childEntity[ 0 ] as GUITitlePanel; }
	}

	public virtual string	label
	{
		get
		{
			return this.titlePanel.label;
		}
		set
		{
			this.titlePanel.label	= value;
		}
	}

	public virtual string	title
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label	= value;
		}
	}

	public virtual void ChangeLabel( int id )
	{
		this.titlePanel.ChangeLabel( id );
	}

	public void AddListener< Action >( int id, params Action[] calls )
	{
		// Binds the calls to consecutive buttons starting at child id; for example, id 1 with two
		// calls wires children 1 and 2.
		int i = 0;
		foreach ( var call in calls )
		{
			var button	= this.childEntity[ id + i ++ ] as GUIButton;
			button.AddListener( call as UnityAction );
		}
	}

	void OnInitialize( GUIInitializeActionData data )
	{
		var asset	= data.asset;

		this.titlePanel.SetSizeWithCurrentAnchors
			(	RectTransform.Axis.Horizontal
			,	this.selfTransform.rect.width);
		// x is kept, and y is half the difference between the window and title heights; for
		// example, 900 and 60 give 420.
		this.titlePanel.localPosition
			=	new Vector3(this.titlePanel.localPosition.x
						,(this.selfTransform.rect.height
							-this.titlePanel.selfTransform.rect.height)
							/	2
						);

		// No title is set when labelNames is missing, empty or has null as its first entry.
		if ( asset.labelNames == null || asset.labelNames.Length < 1
			|| asset.labelNames[ 0 ] == null )
		{
			return;
		}

		this.title	= this.ConvertString( asset.labelNames[ 0 ] );
	}
}
