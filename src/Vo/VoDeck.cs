using System.Collections.Generic;
using UnityEngine;

namespace Vo
{
    /// <summary>A deck of cards: a drawn card goes to the discard pile, which is shuffled back in when the draw pile
    /// runs out, unless <see cref="removeDraws"/> is set, when it is gone for good.</summary>
    public class VoDeck<T>
    {
        readonly List<T> drawPile = new List<T>();
        readonly List<T> discardPile = new List<T>();

        public bool removeDraws;

        /// <summary>How many cards can still be drawn.</summary>
        public int count => drawPile.Count + discardPile.Count;

        public void Add(T card, int copies = 1)
        {
            for (int i = 0; i < copies; i++)
                drawPile.Add(card);
        }

        public void Shuffle()
        {
            for (int i = drawPile.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (drawPile[i], drawPile[j]) = (drawPile[j], drawPile[i]);
            }
        }

        /// <summary>The top card, or default(T) when the deck is empty.</summary>
        public T Draw()
        {
            if (drawPile.Count == 0)
            {
                drawPile.AddRange(discardPile);
                discardPile.Clear();
                Shuffle();
            }
            if (drawPile.Count == 0)
                return default;

            T card = drawPile[drawPile.Count - 1];
            drawPile.RemoveAt(drawPile.Count - 1);
            if (!removeDraws)
                discardPile.Add(card);
            return card;
        }
    }
}
