/*
 * Defines news element size kinds and the contract for a resettable element that is sized,
 * positioned, entered, validated, updated and exited within a news context.
 */
using System;
using Foundation.GUI;
using Fashionista.Helpers;
using Fashionista.States;
using Fashionista.GUI.Widgets;
using Fashionista.Users;
using UnityEngine;

namespace Fashionista.GUI.News
{
  public enum NewsElementSizeType
  {
    None,
    HalfWidth,      
    FullWidthAndPadding,
    FullWidth
  }

    public interface INewsElement : IResetable
    {
        NewsElementSizeType SizeType ();
        void SetSize(Vector2 size);
        void SetWidth(float width);
        float GetHeight();
        void SetPosition(Vector2 elementPosition);

        void OnEnter(Player player, HUDNewsState state, GUINewsWidget widget, INewsContext context);
        /// <summary>
        /// The exit callback receives the element itself, and the flag lets the caller skip the
        /// exit animation.
        /// </summary>
        void OnExit(Action<INewsElement> exitCompleted, bool skipAnimation);
        bool Validate();
        bool Valid { get; }
        void UpdateGui();

        RectTransform GetTransform();
    }
}
