/// <summary>
/// An item of the circular scroller: told when it gains and loses the focus at the centre.
/// </summary>
public interface ICircularScrollable {
    void onFocusGained();
    void onFocusLost();
}
