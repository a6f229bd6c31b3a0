// Stand-in for the Yandex AppMetrica analytics SDK: its configuration.
public struct YandexAppMetricaConfig
{
}
