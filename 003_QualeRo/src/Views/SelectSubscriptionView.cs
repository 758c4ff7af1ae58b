/*
 * Contract for the subscription selection window, whose only member is Exit.
 */
namespace QualeRo.Views
{
    internal interface SelectSubscriptionView
    {
        void Exit();
    }
}
