// The localizator's string tables: lang (get_my_text, editor_button_info) and objs_lang (obj_info.name_index),
// English and Russian, index for index.
public static class Texts
{
    /// <summary>
    /// UI strings, read by position: Scenes passes these indexes, for example 7 for Back and 8 for
    /// Loading... An entry must never be inserted or removed without shifting every index that
    /// follows it.
    /// </summary>
    public static string[] en =
    {
        "Play", "Level editor", "Settings", "Quit", "Story", "My levels", "Workshop", "Back", "Loading...",
        "Test the level", "Save", "Load", "Undo (Ctrl+Z)", "Redo (Ctrl+X)", "Remove objects", "Edit an object",
        "Focus the camera", "Send to the workshop", "Main menu", "Pause", "Resume", "Level complete!", "Next level",
        "Restart", "You have completed the story!", "Static", "Dynamic", "Cubes", "Achievement unlocked!", "Audio",
        "Video", "Controls", "Apply", "Press a key (Esc cancels)", "Download failed", "Back to checkpoint",
        "Stop the test (Esc)", "Done", "Remove the whole level?", "The level is in the workshop", "Could not send the level",
        "Save the level first", "This name is taken",
    };

    /// <summary>
    /// Must keep the same length and order as en (43 entries each), so that one index gives the
    /// same text in both languages.
    /// </summary>
    public static string[] rus =
    {
        "Играть", "Редактор уровней", "Настройки", "Выход", "Сюжет", "Мои уровни", "Мастерская", "Назад", "Загрузка...",
        "Проверить уровень", "Сохранить", "Загрузить", "Отменить (Ctrl+Z)", "Повторить (Ctrl+X)", "Удалить объекты",
        "Изменить объект", "Навести камеру", "Отправить в мастерскую", "Главное меню", "Пауза", "Продолжить",
        "Уровень пройден!", "Следующий уровень", "Заново", "Вы прошли сюжет!", "Статика", "Динамика", "Кубы",
        "Достижение получено!", "Звук", "Видео", "Управление", "Применить", "Нажмите клавишу (Esc - отмена)",
        "Не удалось скачать", "К контрольной точке", "Остановить проверку (Esc)", "Готово", "Удалить весь уровень?",
        "Уровень в мастерской", "Не удалось отправить уровень", "Сначала сохраните уровень", "Это имя занято",
    };

    /// <summary>
    /// Object names, picked by obj_info.name_index; Scenes fixes 18 as Ball and 19 as Finish.
    /// </summary>
    public static string[] en_objs =
    {
        "Static cube", "Box", "Barrel", "Sphere", "Switch", "Door", "Conveyor", "Jet engine", "Loader", "Magnet",
        "Generator", "Rotating platform", "Trampoline", "Laser", "Mirror", "Checkpoint", "Metal box", "Soft cube",
        "Ball", "Finish",
    };

    /// <summary>
    /// Index for index with en_objs, 20 entries each.
    /// </summary>
    public static string[] rus_objs =
    {
        "Статичный куб", "Ящик", "Бочка", "Шар", "Переключатель", "Дверь", "Конвейер", "Реактивный двигатель",
        "Подъёмник", "Магнит", "Генератор", "Вращающаяся платформа", "Батут", "Лазер", "Зеркало", "Контрольная точка",
        "Металлический ящик", "Мягкий куб", "Мяч", "Финиш",
    };
}
