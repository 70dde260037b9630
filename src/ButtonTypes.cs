/// <summary>
/// Style of a tapped button, passed to the UI audio controller with each tap.
/// </summary>
public enum ButtonTypes
{
    None,
    close_button,
    Green_button_type_1,
    green_button_type_2,
    blue_button_type_1,
    blue_button_type_fconnect,
    Pink_button_type_1,
    orange_button,
    purple_button,
    Circlebutton_orange,
    Circlebutton_blue,
    Circlebutton_green
}
