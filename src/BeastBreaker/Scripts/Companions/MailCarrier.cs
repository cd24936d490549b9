/*
 * Mail Carrier companion: on selection it queues a choice titled "Replace base equipment" whose
 * only option, Cancel, deselects with false and resolves immediately.
 */
using BeastBreaker.Expedition;
using RSG;

namespace BeastBreaker.Companions
{
    public class MailCarrier : Companion
    {
        public override void Select(RegionViewController rvc)
        {
            base.Select(rvc);

            // Queued rather than shown directly, so the choice opens only when the reaction tree
            // next resolves.
            RegionViewController.I.reactionTree.Add(() =>
            {
                RegionChoice choice = new RegionChoice("Replace base equipment");
                UnityEngine.Debug.LogError("Mail Carrier logic needs to be reimplemented");
                choice.AddOption("Cancel", () =>
                {
                    Deselect(false);
                    return Promise.Resolved();
                }, true);
                return RegionViewController.I.choice.ResolveChoice(choice);
            }, "Mail Carrier: Shop");
        }
    }
}
