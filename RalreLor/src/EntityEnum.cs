/*
 * Enums the screens share: message keys (SystemObject names are resource keys), the grid rows of
 * the open/close time pickers, and the four working shifts (1 to 4, as stored).
 */
namespace RalreLor
{
    public class EntityEnum
    {
        public enum SystemObject
        {
            please_enter_your_current_password,
            current_password_incorrect,
            please_enter_your_new_password,
            please_enter_your_confirm_password,
            new_password_confirm_password_not_match,
            close_time_must_be_greater_than_open_time,
            the_time_of_this_shift_must_be_different_to_the_time_if_other_shift,
        }

        public enum WorkingTimeController
        {
            OpenTime = 0,
            CloseTime = 1,
        }

        public enum WorkingShiftController
        {
            MorningShift = 1,
            AfternoonShift,
            NightShift,
            OtherShift,
        }
    }
}
